/*
 * One product feature the user can select, over the product's VisibleFeature. Selecting it
 * selects the feature in the product; any change of the feature's selection (also from a global
 * option or a reset) raises IsSelected and SelectionChanged.
 */
using System;
using Telerik.CommonInstaller.Application.DataModel.Features;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public class FeatureViewModel : ViewModelBase
    {
        private readonly VisibleFeature feature;

        public FeatureViewModel(VisibleFeature feature)
        {
            this.feature = feature;
            this.feature.SelectionChanged += this.OnFeatureSelectionChanged;
        }

        public event EventHandler SelectionChanged;

        public string DisplayName
        {
            get { return this.feature.DisplayName; }
        }

        public int Order
        {
            get { return this.feature.Order; }
        }

        public string GlobalFeatureId
        {
            get { return this.feature.GlobalFeatureId; }
        }

        public bool IsInstalled
        {
            get { return this.feature.IsInstalled; }
        }

        public bool HasInstallationBlockingIssues
        {
            get { return this.feature.HasInstallationBlockingIssues; }
        }

        public string InstallationBlockingIssuesInfo
        {
            get { return this.feature.InstallationBlockingIssuesInfo; }
        }

        public bool IsSelected
        {
            get { return this.feature.IsSelected; }
            set { this.feature.IsSelected = value; }
        }

        public void ResetDefaultSelection()
        {
            this.feature.ResetDefaultSelection();
        }

        private void OnFeatureSelectionChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(nameof(this.IsSelected));

            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, EventArgs.Empty);
            }
        }
    }
}
