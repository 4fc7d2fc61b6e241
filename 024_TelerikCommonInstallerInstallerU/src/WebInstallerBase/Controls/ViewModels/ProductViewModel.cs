/*
 * One product of the collection on the web installer's selection page. Its state comes from the
 * product: blocked (an installation blocking issue), fully or partially installed, an older
 * version installed (the install updates it), or not installed. A blocked or fully installed
 * product is read-only and not checked; the others start checked when the product is checked by
 * default. A checked product that is not blocked is installed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess.Events;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.Interfaces;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels
{
    /// <summary>
    /// StateIndicator and the first checked and read-only values are fixed in the constructor.
    /// HasInstallationBlockingIssues and ShouldInstall ask the product on every access.
    /// </summary>
    public class ProductViewModel : ViewModelBase, ICheckableItem
    {
        private bool isChecked;
        private bool isReadOnly;
        /// <summary>
        /// Visible starts true; nothing in this class hides a product.
        /// </summary>
        private bool visible = true;

        public ProductViewModel(ProductVersion product)
        {
            this.Product = product;
            // Must run before the installable check below, which reads StateIndicator.
            this.StateIndicator = this.GetStateIndicator();

            var installable = this.StateIndicator != StateIndicator.Blocked && this.StateIndicator != StateIndicator.Full;
            // Backing fields are set directly, so construction raises neither PropertyChanged nor
            // IsCheckedChanged.
            this.isChecked = installable && product.IsCheckedByDefault;
            this.isReadOnly = !installable;
        }

        public event EventHandler IsCheckedChanged;

        public ProductVersion Product { get; private set; }

        public string Name
        {
            get { return this.Product.Name; }
        }

        public int DisplayOrder
        {
            get { return this.Product.DisplayOrder; }
        }

        public StateIndicator StateIndicator { get; private set; }

        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }

            set
            {
                if (this.isChecked == value)
                {
                    return;
                }

                this.isChecked = value;
                this.RaisePropertyChanged(nameof(this.IsChecked));
                // ShouldInstall is derived from IsChecked, so both are raised together.
                this.RaisePropertyChanged(nameof(this.ShouldInstall));

                // Listeners of IsCheckedChanged run after the property notifications and see the
                // new value.
                if (this.IsCheckedChanged != null)
                {
                    this.IsCheckedChanged(this, EventArgs.Empty);
                }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return this.isReadOnly;
            }

            // Changing IsReadOnly leaves IsChecked as it is.
            set
            {
                if (this.isReadOnly == value)
                {
                    return;
                }

                this.isReadOnly = value;
                this.RaisePropertyChanged(nameof(this.IsReadOnly));
            }
        }

        public bool Visible
        {
            get
            {
                return this.visible;
            }

            set
            {
                if (this.visible == value)
                {
                    return;
                }

                this.visible = value;
                this.RaisePropertyChanged(nameof(this.Visible));
            }
        }

        public bool HasInstallationBlockingIssues
        {
            get { return this.CheckHasInstallationBlockingIssues(); }
        }

        public List<string> InstallationBlockingIssues
        {
            // Builds a new list on every access.
            get { return this.GenerateBlockingIssuesInfo(); }
        }

        public bool ShouldInstall
        {
            // A checked product with blocking issues is still not installed.
            get { return this.IsChecked && !this.HasInstallationBlockingIssues; }
        }

        public ProductSelection GetProductSelection()
        {
            return ProductSelectionFactory.CreateForWebInstaller(
                this.Product.Id,
                this.Product.Code,
                this.Product.ReleaseId,
                this.Product.IsCheckedByDefault,
                this.Product.SelectionType,
                this.GetStatusAction());
        }

        /// <summary>
        /// Called from the constructor through GetStateIndicator, so an override runs before the
        /// derived constructor body and must not rely on state set there.
        /// </summary>
        protected virtual bool CheckHasInstallationBlockingIssues()
        {
            return this.Product.HasInstallationBlockingIssues;
        }

        protected virtual List<string> GenerateBlockingIssuesInfo()
        {
            return this.Product.GetInstallationBlockingIssues().ToList();
        }

        private StateIndicator GetStateIndicator()
        {
            // Blocking issues outrank any installation state: a blocked product that is also fully
            // installed shows Blocked.
            if (this.CheckHasInstallationBlockingIssues())
            {
                return StateIndicator.Blocked;
            }

            switch (this.Product.ProductInstallationState)
            {
                case ProductInstallationState.FullyInstalled:
                    return StateIndicator.Full;
                case ProductInstallationState.PartiallyInstalled:
                    return StateIndicator.Partial;
                // Covers every other installation state, including not installed.
                default:
                    return this.CheckIsPreviousVersionInstalled() ? StateIndicator.RequiredForUpdate : StateIndicator.None;
            }
        }

        private bool CheckIsPreviousVersionInstalled()
        {
            // True when any MSI package has a related installation marked PreviousVersion. Non-MSI
            // installers are skipped, and a product with no packages gives false.
            return this.Product.InstallInfo.InstallPackages
                .Select(p => p.Installer)
                .OfType<IMsiInstallerInfo>()
                .Any(i => this.Product.RelatedInstallerDetector.GetRelatedInstallations(i).Any(r => r.Relation == InstallerRelation.PreviousVersion));
        }

        private ProductStatusAction GetStatusAction()
        {
            // The order matters. For example, a checked partial product gives Modify, a checked
            // RequiredForUpdate product gives Install, and an unchecked product in state None
            // gives NotInstall.
            if (this.HasInstallationBlockingIssues)
            {
                return ProductStatusAction.UnableToInstall;
            }

            if (this.StateIndicator == StateIndicator.Full)
            {
                return ProductStatusAction.AlreadyInstalled;
            }

            if (!this.ShouldInstall)
            {
                return ProductStatusAction.NotInstall;
            }

            return this.StateIndicator == StateIndicator.Partial ? ProductStatusAction.Modify : ProductStatusAction.Install;
        }
    }
}
