/*
 * Turns one product's visible features into the choices shown for it on the options page. At
 * construction each feature is matched by global feature id against the retriever's
 * desktop-shortcuts, demos and Visual Studio integration features. The first two keep at most one
 * match each, and the last keeps every match. Demos and integration choices get view models whose
 * SelectionChanged feeds the base class's OnFeatureSelectionChanged. Desktop shortcuts stays a
 * bare feature that is toggled through ShouldInstallDesktopShortcuts and raises no such
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public class ProductPreviewViewModel : ProductPreviewViewModelBase
    {        
        private readonly ProductVersion product;
        private readonly IGlobalFeaturesRetriever globalFeaturesRetriever;

        /// <summary>
        /// Null when the product offers no desktop shortcuts feature, which is why every reader
        /// checks HasDesktopShortcutsFeature first.
        /// </summary>
        private VisibleFeature desktopShortcutsFeature;

        public ProductPreviewViewModel(InstallActionBase action, IGlobalFeaturesRetriever globalFeaturesRetriever) : base(action)
        {
            this.product = this.Action.Product;
            this.Code = this.product.Code;

            this.globalFeaturesRetriever = globalFeaturesRetriever;
            
            this.InitializeFeatures();
        }

        public string Code { get; private set; }

        public bool HasDesktopShortcutsFeature
        {
            get
            {
                return this.desktopShortcutsFeature != null;
            }
        }

        /// <summary>
        /// Reads false and ignores writes when the product has no such feature, so callers need not
        /// check first.
        /// </summary>
        public bool ShouldInstallDesktopShortcuts
        {
            get
            {
                var shouldInstall = false;
                if (this.HasDesktopShortcutsFeature)
                {
                    shouldInstall = this.desktopShortcutsFeature.IsSelected;
                }

                return shouldInstall;
            }

            set
            {
                if (this.HasDesktopShortcutsFeature)
                {
                    this.desktopShortcutsFeature.IsSelected = value;
                }
            }
        }
        
        public DemosFeatureViewModel DemosFeatureViewModel { get; private set; }

        public IList<FeatureViewModel> VisualStudioIntegrationFeaturesViewModels { get; private set; }
        
        /// <summary>
        /// Desktop shortcuts are not counted here, so a product whose only feature is shortcuts
        /// reports no features.
        /// </summary>
        public override bool HasFeatures
        {
            get
            {
                return this.DemosFeatureViewModel != null 
                    || this.VisualStudioIntegrationFeaturesViewModels.Count > 0;
            }
        }

        private void InitializeFeatures()
        {
            this.InitializeDesktopShortcutsFeature();
            this.InitializeDemosFeatureViewModel();
            this.InitializeVisualStudioIntegrationFeaturesViewModels();
        }
        
        private void InitializeDemosFeatureViewModel()
        {
            // The ids are compared ignoring case, and if several visible features carry the demos
            // id, only the first is used.
            VisibleFeature visibleDemosFeature = this.product.VisibleFeatureSet.VisibleFeatures.FirstOrDefault(
                x => x.GlobalFeatureId.Equals(this.globalFeaturesRetriever.DemosGlobalFeature.Id, StringComparison.InvariantCultureIgnoreCase));
            if (visibleDemosFeature != null)
            {
                this.DemosFeatureViewModel = new DemosFeatureViewModel(this.product, visibleDemosFeature);
                this.DemosFeatureViewModel.SelectionChanged += this.OnFeatureSelectionChanged;
            }
        }

        private void InitializeDesktopShortcutsFeature()
        {
            // Matching ignores case and keeps only the first visible feature that carries the
            // desktop shortcuts id.
            this.desktopShortcutsFeature = this.product.VisibleFeatureSet.VisibleFeatures.FirstOrDefault(
                x => x.GlobalFeatureId.Equals(
                    this.globalFeaturesRetriever.DesktopShortcutsGlobalFeature.Id, 
                    StringComparison.InvariantCultureIgnoreCase));
        }

        private void InitializeVisualStudioIntegrationFeaturesViewModels()
        {
            // Always set to a list, possibly empty, so HasFeatures can read Count without a null
            // check.
            this.VisualStudioIntegrationFeaturesViewModels = new List<FeatureViewModel>();

            foreach (VisibleFeature feature in this.product.VisibleFeatureSet.VisibleFeatures)
            {
                // Ids are compared with ==, an ordinal, case-sensitive match, and every matching
                // feature gets its own view model in the product's feature order.
                bool isVisualStudioFeature = this.globalFeaturesRetriever.VisualStudioIntegrationGlobalFeatures.Any(x => x.Id == feature.GlobalFeatureId);
                if (!isVisualStudioFeature)
                {
                    continue;
                }

                var featureViewModel = new FeatureViewModel(feature);
                featureViewModel.SelectionChanged += this.OnFeatureSelectionChanged;
                this.VisualStudioIntegrationFeaturesViewModels.Add(featureViewModel);
            }
        }
    }
}
