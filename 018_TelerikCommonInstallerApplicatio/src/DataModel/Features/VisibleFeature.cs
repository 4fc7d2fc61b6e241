/*
 * Represents one selectable entry that groups several Feature nodes under a global feature id and
 * pushes its own selection down to them. Setting IsSelected updates every grouped Feature and then
 * raises SelectionChanged, while ReeavaluateSelection reapplies the current selection without
 * raising it. The selection given at construction is remembered as DefaultSelection for
 * ResetDefaultSelection.
 */
namespace Telerik.CommonInstaller.Application.DataModel.Features
{
    using System;
    using System.Collections.Generic;

    public class VisibleFeature
    {
        private bool isSelected;

        public VisibleFeature(
            IEnumerable<Feature> features,
            string globalFeatureId,
            string displayName,
            int order,
            bool hasBlockingIssues,
            string blockingIssuesInfo,
            bool isSelected,
            bool isInstalled)
        {
            this.Features = features;

            // Goes through the setter, so the grouped features take this selection at
            // construction; SelectionChanged has no handlers yet.
            this.IsSelected = isSelected;
            this.DefaultSelection = isSelected;
            this.IsInstalled = isInstalled;

            this.GlobalFeatureId = globalFeatureId;
            this.DisplayName = displayName;
            this.Order = order;

            this.HasInstallationBlockingIssues = hasBlockingIssues;
            this.InstallationBlockingIssuesInfo = blockingIssuesInfo;
        }

        public event EventHandler SelectionChanged;
        
        public IEnumerable<Feature> Features { get; private set; }

        public string DisplayName { get; private set; }

        public int Order { get; private set; }

        public string GlobalFeatureId { get; private set; }

        public virtual bool HasInstallationBlockingIssues { get; private set; }

        public string InstallationBlockingIssuesInfo { get; private set; }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                this.isSelected = value;
                this.SetFeaturesSelection(value);
                this.RaiseSelectionChanged();
            }
        }

        public bool DefaultSelection { get; private set; }

        public virtual bool IsInstalled { get; private set; }
        
        /// <summary>
        /// Restores through the setter, so the grouped features and SelectionChanged handlers are
        /// updated as well.
        /// </summary>
        public void ResetDefaultSelection()
        {
            this.IsSelected = this.DefaultSelection;
        }

        public void ReeavaluateSelection()
        {
            this.SetFeaturesSelection(this.isSelected);
        }

        /// <summary>
        /// Deselecting clears every feature. Selecting sets each feature to true unless its parent
        /// has a global feature id and is currently deselected; e.g. a feature whose parent has id
        /// "x" and is not selected stays false. Each assignment raises that Feature's own
        /// SelectionChanged.
        /// </summary>
        private void SetFeaturesSelection(bool selected)
        {
            foreach (var feature in this.Features)
            {
                var hasFeatureParentWithGlobalId = feature.Parent != null &&
                                                   !string.IsNullOrEmpty(feature.Parent.GlobalFeatureId);
                if (selected && hasFeatureParentWithGlobalId && !feature.Parent.IsSelected)
                {
                    feature.IsSelected = false;
                }
                else
                {
                    feature.IsSelected = selected;
                }
            }
        }

        private void RaiseSelectionChanged()
        {
            if (this.SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }
    }
}
