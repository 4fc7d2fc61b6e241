/*
 * The preview page's shared options: one check box per global feature (demos, Visual Studio
 * integration, ...) that the selected products' features carry, selecting that feature in every
 * product at once. The desktop shortcuts feature is kept apart, in its own section, and starts
 * with the selection the page passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public class GlobalFeaturesViewModel : ViewModelBase
    {
        /// <summary>
        /// Makes one GlobalFeatureViewModel for each global feature that at least one passed
        /// product feature refers to, in ascending Order. The desktop shortcuts one is held apart
        /// from the list.
        /// </summary>
        public GlobalFeaturesViewModel(IEnumerable<FeatureViewModel> features, IGlobalFeaturesRetriever globalFeaturesRetriever, bool selectDesktopShortcuts)
        {
            // Ids are compared ignoring case, both here and when matching product features.
            var desktopShortcutsId = globalFeaturesRetriever.DesktopShortcutsGlobalFeature.Id;
            var globalFeatures = new List<GlobalFeatureViewModel>();

            // For example, global features with Order 2 and 1 are visited 1 first. A global
            // feature no product feature refers to is skipped, so no empty check box is made.
            foreach (var globalFeature in globalFeaturesRetriever.GlobalFeatures.OrderBy(g => g.Order))
            {
                var productFeatures = features
                    .Where(f => string.Equals(f.GlobalFeatureId, globalFeature.Id, StringComparison.InvariantCultureIgnoreCase))
                    .ToList();
                if (productFeatures.Count == 0)
                {
                    continue;
                }

                var globalFeatureViewModel = new GlobalFeatureViewModel(globalFeature, productFeatures);
                if (string.Equals(globalFeature.Id, desktopShortcutsId, StringComparison.InvariantCultureIgnoreCase))
                {
                    this.DesktopShortcutsFeatureViewModel = globalFeatureViewModel;
                    // Setting IsSelected writes the passed value to each matching product feature
                    // without blocking issues, replacing their previous selection.
                    globalFeatureViewModel.IsSelected = selectDesktopShortcuts;
                }
                else
                {
                    globalFeatures.Add(globalFeatureViewModel);
                }
            }

            // If no product feature refers to desktop shortcuts, DesktopShortcutsFeatureViewModel
            // stays null and DesktopShortcutsFeatureVisible is false.
            this.GlobalFeatures = globalFeatures;
        }

        public IList<GlobalFeatureViewModel> GlobalFeatures { get; private set; }

        public GlobalFeatureViewModel DesktopShortcutsFeatureViewModel { get; private set; }

        public bool DesktopShortcutsFeatureVisible
        {
            get { return this.DesktopShortcutsFeatureViewModel != null; }
        }
    }

    /// <summary>
    /// A single check box over all product features that share one global feature id.
    /// </summary>
    public class GlobalFeatureViewModel : ViewModelBase
    {
        private readonly IList<FeatureViewModel> features;

        public GlobalFeatureViewModel(GlobalFeature globalFeature, IList<FeatureViewModel> features)
        {
            this.features = features;
            // AggregatedDisplayName is used when it is neither null nor empty; otherwise the
            // global feature's DisplayName is used.
            this.DisplayName = string.IsNullOrEmpty(globalFeature.AggregatedDisplayName) ? globalFeature.DisplayName : globalFeature.AggregatedDisplayName;

            foreach (var feature in features)
            {
                // Any product feature's selection change re-raises IsSelected here, so the check
                // box follows selections made per product.
                feature.SelectionChanged += (s, e) => this.RaisePropertyChanged(nameof(this.IsSelected));
            }
        }

        public string DisplayName { get; private set; }

        public bool IsSelected
        {
            get
            {
                // Features with blocking issues are ignored. With three features, one blocked and
                // the other two selected, the result is true. With all three blocked it is false,
                // because All alone would be true on an empty set.
                return this.SelectableFeatures.Any() && this.SelectableFeatures.All(f => f.IsSelected);
            }

            set
            {
                // Blocked features are left untouched. Each feature that changes raises IsSelected
                // here again through its SelectionChanged.
                foreach (var feature in this.SelectableFeatures)
                {
                    feature.IsSelected = value;
                }
            }
        }

        /// <summary>
        /// Filtered anew on each read, so blocking issues are judged at the time of the call.
        /// </summary>
        private IEnumerable<FeatureViewModel> SelectableFeatures
        {
            get { return this.features.Where(f => !f.HasInstallationBlockingIssues); }
        }
    }
}
