/*
 * Owns a fixed list of visible features and keeps them consistent: when one entry changes
 * selection, every other entry reapplies its own selection to its features. This matters because
 * selecting one entry can change a parent Feature that another entry's features depend on. Since
 * reapplying does not raise SelectionChanged, the handling ends after one round.
 */
namespace Telerik.CommonInstaller.Application.DataModel.Features
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class VisibleFeatureSet
    {
        private readonly IList<VisibleFeature> visibleFeatures;
        private readonly bool expressSettingsApplied;

        public VisibleFeatureSet(IList<VisibleFeature> visibleFeatures, bool expressSettingsEnforced)
        {
            this.visibleFeatures = new ReadOnlyCollection<VisibleFeature>(visibleFeatures);
            this.expressSettingsApplied = expressSettingsEnforced;

            this.Subscribe();
        }

        public bool ExpressSettingsEnforced
        {
            get
            {
                return this.expressSettingsApplied;
            }
        }

        public virtual IList<VisibleFeature> VisibleFeatures
        {
            get
            {
                return this.visibleFeatures;
            }
        }

        private void Subscribe()
        {
            foreach (var feature in this.visibleFeatures)
            {
                feature.SelectionChanged += this.HandleSelectionChanged;
            }
        }

        /// <summary>
        /// The entry that changed is skipped because its setter has already applied its selection.
        /// </summary>
        private void HandleSelectionChanged(object sender, EventArgs e)
        {
            var feature = sender as VisibleFeature;
            foreach (var visibleFeature in this.VisibleFeatures)
            {
                if (visibleFeature != feature)
                {
                    visibleFeature.ReeavaluateSelection();
                }
            }
        }
    }
}
