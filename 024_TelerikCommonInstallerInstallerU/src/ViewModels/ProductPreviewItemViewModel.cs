/*
 * Wraps one install action as a product row on the preview page, exposing its version, licence,
 * group and the features a user can toggle. The constructor builds the feature view models first,
 * because the state indicator, the hand cursor and the version-and-licence flag are all derived
 * from them. Each feature's SelectionChanged goes to OnFeatureSelectionChanged, which recomputes
 * the Full or Partial indicator and then passes the change on through the base class event.
 * Actions other than install, update and modify get no features, so their rows show Full with an
 * arrow cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public class ProductPreviewItemViewModel : ProductPreviewViewModelBase
    {
        private StateIndicator stateIndicator;

        public ProductPreviewItemViewModel(InstallActionBase action, IGlobalFeaturesRetriever globalFeaturesRetriever)
            : base(action)
        {
            InitializeFeatures(globalFeaturesRetriever);
            // With no visible features, as for uninstall or repair, All over an empty sequence is
            // true, so the indicator starts as Full.
            StateIndicator = GetStateIndicator();
            Cursor = HasFeatures ? System.Windows.Input.Cursors.Hand : System.Windows.Input.Cursors.Arrow;
            // Both parts must be non-empty, so a product with ShouldHideLicense set never shows
            // this info, whatever its version.
            HasVersionAndLicenseInfo = !string.IsNullOrEmpty(Version) && !string.IsNullOrEmpty(License);
        }

        public StateIndicator StateIndicator
        {
            get { return stateIndicator; }
            set
            {
                if (stateIndicator == value)
                {
                    return;
                }

                stateIndicator = value;
                RaisePropertyChanged("StateIndicator");
            }
        }

        public ProductVersion Product
        {
            get { return Action.Product; }
        }

        public string Version
        {
            get { return Product.Version; }
        }

        public string Group
        {
            get { return Product.Group; }
        }

        public override bool HasFeatures
        {
            // VisibleFeatures is a deferred LINQ query, so this count runs the shortcut filter
            // again on each read.
            get { return VisibleFeatures.Count() > 0; }
        }

        public string License
        {
            get
            {
                if (Product.ShouldHideLicense)
                {
                    return string.Empty;
                }

                return Product.LicenseType.ToString();
            }
        }

        public bool CanInstallParallelVersions
        {
            get { return Product.CanInstallParallelVersions; }
        }

        public IEnumerable<FeatureViewModel> AllFeatures { get; private set; }

        public IEnumerable<FeatureViewModel> VisibleFeatures { get; private set; }

        public System.Windows.Input.Cursor Cursor { get; private set; }

        public bool ExpressSettingsEnforced { get; private set; }

        public bool HasVersionAndLicenseInfo { get; set; }

        /// <summary>
        /// The indicator is updated before the base raises FeatureSelectionChanged, so listeners
        /// read the new value.
        /// </summary>
        protected override void OnFeatureSelectionChanged(object sender, EventArgs args)
        {
            StateIndicator = GetStateIndicator();

            base.OnFeatureSelectionChanged(sender, args);
        }

        private void InitializeFeatures(IGlobalFeaturesRetriever globalFeaturesRetriever)
        {
            if (!(Action is InstallAction) && !(Action is UpdateAction) && !(Action is ModifyAction))
            {
                // No feature preview needed for uninstall and repair.
                AllFeatures = Enumerable.Empty<FeatureViewModel>();
                VisibleFeatures = Enumerable.Empty<FeatureViewModel>();
                return;
            }

            var featureViewModels = new List<FeatureViewModel>();

            foreach (var visibleFeature in Product.VisibleFeatureSet.VisibleFeatures)
            {
                var feature = new FeatureViewModel(visibleFeature);

                feature.SelectionChanged += OnFeatureSelectionChanged;

                featureViewModels.Add(feature);
            }

            // Features are sorted by Order and stored in an array, so every read of AllFeatures
            // sees the same view model instances that hold the event subscriptions.
            AllFeatures = featureViewModels.OrderBy(f => f.Order).ToArray();
            // The desktop shortcuts feature is filtered out of VisibleFeatures but stays in
            // AllFeatures, where its selection changes still reach OnFeatureSelectionChanged.
            VisibleFeatures = AllFeatures.Where(
                f => !f.GlobalFeatureId.Equals(
                         globalFeaturesRetriever.DesktopShortcutsGlobalFeature.Id,
                         StringComparison.InvariantCulture));

            ExpressSettingsEnforced = Product.VisibleFeatureSet.ExpressSettingsEnforced;
        }

        /// <summary>
        /// Features with installation blocking issues are ignored. Example: three visible features
        /// where one is blocked and unselected and the other two are selected gives Full;
        /// unselecting either of the two gives Partial.
        /// </summary>
        private StateIndicator GetStateIndicator()
        {
            bool allSettableFeaturesAreSelected = VisibleFeatures
                .Where(f => !f.HasInstallationBlockingIssues)
                .All(f => f.IsSelected);

            return allSettableFeaturesAreSelected ? StateIndicator.Full : StateIndicator.Partial;
        }
    }
}
