/*
 * Wraps one install action for the preview list. It exposes the product's name, version, group and
 * license. For install, update and modify actions it builds the visible features, ordered. It
 * watches each feature's IsSelected changes, recomputes a Full or Partial indicator, and raises
 * FeatureSelectionChanged so the page can re-estimate. Tooltip, cursor and HasFeatures are set
 * once, in the constructor, from the feature count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public class ProductPreviewViewModelItem : ViewModelBase
    {
        private const string NoEditableFeaturesMessage = "No editable features available.";
        private const string ShowHideFeaturesMessage = "Click to show or hide features.";

        private readonly InstallActionBase action;
        private bool isExpanded;
        private StateIndicator stateIndicator;
        
        /// <summary>
        /// Raised after any feature's IsSelected changes, once StateIndicator has been updated.
        /// </summary>
        public event EventHandler FeatureSelectionChanged;

        public StateIndicator StateIndicator
        {
            get
            {
                return this.stateIndicator;
            }
            set
            {
                if (this.stateIndicator == value)
                {
                    return;
                }

                this.stateIndicator = value;
                RaisePropertyChanged("StateIndicator");
            }
        }

        public InstallActionBase Action
        {
            get
            {
                return this.action;
            }
        }

        public ProductVersionBase Product
        {
            get
            {
                return this.action.Product;
            }
        }

        public string Name
        {
            get
            {
                return this.Product.Name;
            }
        }

        public string Version
        {
            get
            {
                return this.Product.Version;
            }
        }

        public string Group
        {
            get
            {
                return this.Product.Group;
            }
        }

        /// <summary>
        /// Empty when the product hides its license, which also makes HasVersionAndLicenseInfo
        /// false.
        /// </summary>
        public string License
        {
            get
            {
                if (this.Product.ShouldHideLicense)
                {
                    return string.Empty;
                }

                return this.Product.LicenseType.ToString();
            }
        }

        public bool CanInstallParallelVersions
        {
            get
            {
                return this.Product.CanInstallParallelVersions;
            }
        }

        public IEnumerable<FeatureViewModel> Features { get; private set; }

        public bool HasFeatures { get; private set; }

        public string ToolTipMessage { get; private set; }

        public Cursor Cursor { get; private set; }

        /// <summary>
        /// InitializeFeatures must run first, because HasFeatures, StateIndicator, the tooltip and
        /// the cursor all read Features.
        /// </summary>
        public ProductPreviewViewModelItem(InstallActionBase x)
        {
            this.action = x;
            InitializeFeatures();
            this.HasFeatures = Features.Count() > 0;
            StateIndicator = GetStateIndicator();
            ToolTipMessage = HasFeatures ? ShowHideFeaturesMessage : NoEditableFeaturesMessage;
            Cursor = HasFeatures ? Cursors.Hand : Cursors.Arrow;
            // Set once here; a later version or license change does not update it.
            HasVersionAndLicenseInfo = !string.IsNullOrEmpty(Version) && !string.IsNullOrEmpty(License);
        }

        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }
            set
            {
                if (this.isExpanded == value)
                {
                    return;
                }

                this.isExpanded = value;
                this.RaisePropertyChanged("IsExpanded");
            }
        }

        public bool ExpressSettingsEnforced { get; private set; }
        public bool HasVersionAndLicenseInfo { get; set; }

        /// <summary>
        /// Any other action type gets an empty feature array, never null, and
        /// ExpressSettingsEnforced stays false.
        /// </summary>
        private void InitializeFeatures()
        {
            if (!(this.action is InstallAction) &&
                !(this.action is UpdateAction) &&
                !(this.action is ModifyAction))
            {
                Features = new FeatureViewModel[0];
                return;
            }

            var featureViewModels = new List<FeatureViewModel>();

            foreach (var feature in this.Product.VisibleFeatureSet.VisibleFeatures)
            {
                var featureViewModel = new FeatureViewModel(feature);
                // Every feature's IsSelected change is routed to this item, which keeps
                // StateIndicator current and notifies listeners.
                featureViewModel.PropertyChanged += HandleFeatureViewModelPropertyChanged;
                featureViewModels.Add(featureViewModel);
            }

            // Features are stored sorted by their Order value, so the view shows them in that
            // order.
            this.Features = featureViewModels.OrderBy(f => f.Order).ToArray();
            ExpressSettingsEnforced = Product.VisibleFeatureSet.ExpressSettingsEnforced;
        }

        /// <summary>
        /// Ignores every property except IsSelected.
        /// </summary>
        private void HandleFeatureViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != "IsSelected")
            {
                return;
            }

            StateIndicator = GetStateIndicator();
            RaiseFeatureSelectionChanged();
        }

        private void RaiseFeatureSelectionChanged()
        {
            if (FeatureSelectionChanged != null)
            {
                FeatureSelectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Keeps the features that have no installation-blocking issues and returns Full when all
        /// of those are selected, or when there are none, since All on an empty set is true.
        /// Example: one blocked feature left unselected and two others selected gives Full.
        /// </summary>
        private StateIndicator GetStateIndicator()
        {
            var featuresWithIssues = Features.Where(f => !f.HasInstallationBlockingIssues);

            if (featuresWithIssues.All(f => f.IsSelected))
            {
                return StateIndicator.Full;
            }

            return StateIndicator.Partial;
        }
    }
}
