/*
 * Backs the product selection page. It wraps the product collection in a CollectionViewModel and
 * recomputes the download, install and total disk estimates, plus per-package details, whenever
 * the selection changes. It enables the Next command only when some non-blocked product is
 * selected and no navigation is pending. Next asks for prerequisite consent through the dialog
 * service and, if consent is given, raises navigation with GetNextNavigationAction, which is
 * Preview by default. Estimates are based on GetPendingProductActions, which appends a control
 * panel install action to any non-empty selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Estimation;
using Telerik.CommonInstaller.Application.Estimation.DiskCost;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess.Events;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Navigation;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels
{
    public class ProductsSelectionPageViewModel : NavigationPageViewModel
    {
        /// <summary>
        /// Optional. The four-argument constructor passes null for it.
        /// </summary>
        protected readonly IBlockingIssuesInfoDialogService BlockingIssuesInfoDialogService;
        private readonly DelegateCommand navigateNextCommand;
        private readonly DelegateCommand showEstimationDetailsCommand;
        private readonly DelegateCommand checkPrivacyPolicyCommand;
        private readonly IInstallerDialogService dialogService;
        private readonly IEstimationDetailsDialogService estimationDetailsService;
        /// <summary>
        /// Supplies the per-package estimates that fill EstimationDetailsViewModel.
        /// </summary>
        private readonly IPackageEstimationRetriever packageEstimationRetriever;
        private CollectionViewModel productSelectorViewModel;
        /// <summary>
        /// Mirrors the flag given to SetNavigationPending. While it is true, NavigateNextCommand
        /// cannot execute.
        /// </summary>
        private bool navigationPending;
        private string customizationText;
        private double totalEstimation;
        private double installEstimation;
        private double downloadEstimation;

        public ProductsSelectionPageViewModel()
        {
        }

        /// <summary>
        /// Passes null for the estimation details and blocking-issues services, so with this
        /// constructor ShowEstimationDetails does nothing.
        /// </summary>
        public ProductsSelectionPageViewModel(
            ProductCollection productCollection,
            IInstallerDialogService dialogService,
            IPackageEstimationRetriever packageEstimationRetriever,
            IActionDiskSpaceEstimationHelper diskSpaceEstimationHelper)
            : this(productCollection, dialogService, packageEstimationRetriever, diskSpaceEstimationHelper, null, null)
        {
        }

        /// <summary>
        /// Order matters here. DiskSpaceEstimationHelper, packageEstimationRetriever and
        /// EstimationDetailsViewModel must be set before UpdateEstimates reads them.
        /// navigateNextCommand must exist before the final UpdateNavigateNextCommandCanExecute sets
        /// CanExecute on it. GetProductSelectorViewModel is virtual and called here, so an override
        /// runs before a derived constructor's body.
        /// </summary>
        public ProductsSelectionPageViewModel(
            ProductCollection productCollection,
            IInstallerDialogService dialogService,
            IPackageEstimationRetriever packageEstimationRetriever,
            IActionDiskSpaceEstimationHelper diskSpaceEstimationHelper,
            IEstimationDetailsDialogService estimationDetailsService,
            IBlockingIssuesInfoDialogService blockingIssuesInfoDialogService)
        {
            this.CustomizationText = GetCustomizationText(productCollection);
            this.dialogService = dialogService;
            this.packageEstimationRetriever = packageEstimationRetriever;
            this.DiskSpaceEstimationHelper = diskSpaceEstimationHelper;
            this.estimationDetailsService = estimationDetailsService;
            this.BlockingIssuesInfoDialogService = blockingIssuesInfoDialogService;
            this.EstimationDetailsViewModel = new EstimationDetailsWindowViewModel();
            this.productSelectorViewModel = this.GetProductSelectorViewModel(productCollection);
            this.UpdateEstimates();

            // Both handlers are attached to the selector created here. Each selection change first
            // refreshes Next's state and then recomputes the estimates.
            this.productSelectorViewModel.SelectedProductsChanged += (s, e) =>
            {
                this.UpdateNavigateNextCommandCanExecute();
            };

            this.productSelectorViewModel.SelectedProductsChanged += (s, e) => { this.UpdateEstimates(); };

            this.navigateNextCommand = new DelegateCommand(this.PreviewSelection);
            this.checkPrivacyPolicyCommand = new DelegateCommand(this.CheckPrivacyPolicy);
            this.showEstimationDetailsCommand = new DelegateCommand(this.ShowEstimationDetails);
            this.UpdateNavigateNextCommandCanExecute();
        }

        public double TotalEstimation
        {
            get
            {
                return this.totalEstimation;
            }

            set
            {
                // Change detection compares doubles exactly, so any recomputed value that differs
                // at all raises PropertyChanged.
                if (this.totalEstimation == value)
                {
                    return;
                }

                this.totalEstimation = value;
                this.RaisePropertyChanged(nameof(this.TotalEstimation));
            }
        }

        public string CustomizationText
        {
            get
            {
                return this.customizationText;
            }

            // Assigned once, in the constructor, and raises no PropertyChanged.
            private set
            {
                this.customizationText = value;
            }
        }

        public double DownloadEstimation
        {
            get
            {
                return this.downloadEstimation;
            }

            set
            {
                if (this.downloadEstimation == value)
                {
                    return;
                }

                this.downloadEstimation = value;
                this.RaisePropertyChanged(nameof(this.DownloadEstimation));
            }
        }

        public double InstallEstimation
        {
            get
            {
                return this.installEstimation;
            }

            set
            {
                if (this.installEstimation == value)
                {
                    return;
                }

                this.installEstimation = value;
                this.RaisePropertyChanged(nameof(this.InstallEstimation));
            }
        }

        public ICommand NavigateNextCommand
        {
            get
            {
                return this.navigateNextCommand;
            }
        }

        public ICommand ShowEstimationDetailsCommand
        {
            get
            {
                return this.showEstimationDetailsCommand;
            }
        }

        public ICommand PPUriCommand
        {
            get
            {
                return this.checkPrivacyPolicyCommand;
            }
        }

        public virtual CollectionViewModel ProductsSelector
        {
            get
            {
                return this.productSelectorViewModel;
            }

            // Raises PropertyChanged but moves no handlers. The SelectedProductsChanged handlers
            // stay on the instance created in the constructor, and CheckShouldNavigateToNextPage
            // reads the field. A selector set here therefore does not by itself refresh the
            // estimates or Next's state.
            set
            {
                this.productSelectorViewModel = value;
                this.RaisePropertyChanged(nameof(this.ProductsSelector));
            }
        }

        public EstimationDetailsWindowViewModel EstimationDetailsViewModel { get; set; }

        protected IActionDiskSpaceEstimationHelper DiskSpaceEstimationHelper { get; private set; }

        /// <summary>
        /// An empty selection returns an empty list without the control panel action. Otherwise
        /// that action is appended when UtilityProductService returns one. Example: two selected
        /// non-blocked products give three actions, so the estimates include the control panel as
        /// well.
        /// </summary>
        public virtual IList<InstallActionBase> GetPendingProductActions()
        {
            var result = this.ProductsSelector.GetNotBlockedSelectedProductActions().ToList();

            if (!result.Any())
            {
                return new List<InstallActionBase>();
            }

            InstallActionBase controlPanelInstallationAction = UtilityProductService.GetControlPanelInstallAction();
            if (controlPanelInstallationAction != null)
            {
                result.Add(controlPanelInstallationAction);
            }

            return result;
        }

        /// <summary>
        /// Select is deferred, so each enumeration asks every product, selected or not, for its
        /// current ProductSelection.
        /// </summary>
        public IEnumerable<ProductSelection> GetProductsSelections()
        {
            return this.ProductsSelector.Products.Select(p => p.GetProductSelection());
        }

        /// <summary>
        /// The base is told first, then the local flag and Next's state are refreshed.
        /// </summary>
        public override void SetNavigationPending(bool navigationPending)
        {
            base.SetNavigationPending(navigationPending);
            this.navigationPending = navigationPending;
            this.UpdateNavigateNextCommandCanExecute();
        }

        protected virtual CollectionViewModel GetProductSelectorViewModel(ProductCollection productCollection)
        {
            return new CollectionViewModel(productCollection);
        }

        protected virtual NavigationAction GetNextNavigationAction()
        {
            return NavigationAction.Preview;
        }

        /// <summary>
        /// True when at least one selected product is not blocked. A selection made only of blocked
        /// products keeps Next disabled.
        /// </summary>
        protected virtual bool CheckShouldNavigateToNextPage()
        {
            return this.productSelectorViewModel.GetNotBlockedSelectedProducts().Count() > 0;
        }

        /// <summary>
        /// Cast&lt;ProductVersion&gt; throws InvalidCastException while being enumerated if any
        /// product is not a ProductVersion. Navigation happens only when CheckPrerequisitesConsent
        /// returns true; otherwise the page stays as it is.
        /// </summary>
        protected virtual void PreviewSelection(object param)
        {
            if (PrerequisitesConsentChecker.CheckPrerequisitesConsent(this.productSelectorViewModel.GetNotBlockedSelectedProducts().Select(p => p.Product).Cast<ProductVersion>(), this.dialogService))
            {
                var navigationEventArgs = new NavigationEventArgs(this.GetNextNavigationAction());
                this.Navigate(navigationEventArgs);
            }
        }

        protected virtual void UpdateNavigateNextCommandCanExecute()
        {
            bool productsSelected = CheckShouldNavigateToNextPage();
            this.navigateNextCommand.CanExecute = productsSelected && !this.navigationPending;
        }

        /// <summary>
        /// Called during construction and after every selection change. All three sizes and the
        /// details data come from the same pending action list, control panel action included.
        /// </summary>
        protected void UpdateEstimates()
        {
            IList<InstallActionBase> productActions = this.GetPendingProductActions();
            this.DownloadEstimation = this.DiskSpaceEstimationHelper.GetDownloadSpaceEstimate(productActions);
            this.InstallEstimation = this.DiskSpaceEstimationHelper.GetInstallSpaceEstimate(productActions, true);
            this.TotalEstimation = this.DiskSpaceEstimationHelper.GetTotalDiskSpaceEstimate(productActions);

            IEnumerable<IPackageEstimate> estimations = this.packageEstimationRetriever.GetEstimationsPerPackage(productActions);
            this.EstimationDetailsViewModel.Populate(estimations);
        }

        /// <summary>
        /// Any exception from the lookup, such as a missing key or a null collection, yields the
        /// default text.
        /// </summary>
        private string GetCustomizationText(ProductCollection productCollection)
        {
            string defaultCustomizationText = "Total size estimates of selected products and features";
            try
            {
                return productCollection.AdditionalInfo["ProductOptionsPageCustomizationText"];
            }
            catch
            {
                return defaultCustomizationText;
            }
        }

        /// <summary>
        /// Does nothing when no estimation details service was supplied.
        /// </summary>
        private void ShowEstimationDetails(object param)
        {
            this.estimationDetailsService?.ShowEstimationDetailsDialog(this.EstimationDetailsViewModel);
        }

        /// <summary>
        /// Exposed to the view as PPUriCommand.
        /// </summary>
        private void CheckPrivacyPolicy(object obj)
        {
            BrowserService.Instance.TryOpenUrl(TelerikWebsiteLinks.Instance.PrivacyPolicyUri);
        }
    }
}
