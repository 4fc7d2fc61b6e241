/*
 * Holds what every product row on the preview page shares: the install action, the product name, a
 * beta flag read once from the product's development stage, an expand flag for the features list,
 * and the tooltip. Derived rows decide HasFeatures and call OnFeatureSelectionChanged, which
 * raises FeatureSelectionChanged again with the row itself as sender.
 */
using System;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public abstract class ProductPreviewViewModelBase : ViewModelBase
    {
        private const string NoEditableFeaturesMessage = "No editable features available.";
        private const string ShowHideFeaturesMessage = "Click to show or hide features.";

        private readonly InstallActionBase action;
        private string tooltipMessage;
        private bool isExpanded;

        public ProductPreviewViewModelBase(InstallActionBase action)
        {
            this.action = action;
            IsBeta = this.action.Product.DevelopmentStage == DevelopmentStage.Beta;
        }

        public event EventHandler FeatureSelectionChanged;

        public InstallActionBase Action
        {
            get { return action; }
        }

        public string Name
        {
            get { return action.Product.Name; }
        }

        public string ToolTipMessage
        {
            // The tooltip is computed on first read and cached, so it never changes afterwards;
            // computing it in the constructor would read HasFeatures before a derived class has
            // set up its features.
            get
            {
                if (tooltipMessage == null)
                {
                    tooltipMessage = HasFeatures ? ShowHideFeaturesMessage : NoEditableFeaturesMessage;
                }

                return tooltipMessage;
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (isExpanded == value)
                {
                    return;
                }

                isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public bool IsBeta { get; private set; }

        public abstract bool HasFeatures { get; }

        protected virtual void OnFeatureSelectionChanged(object sender, EventArgs args)
        {
            RaiseFeatureSelectionChanged();
        }

        /// <summary>
        /// The original sender is dropped: listeners receive this row and EventArgs.Empty.
        /// </summary>
        private void RaiseFeatureSelectionChanged()
        {
            if (FeatureSelectionChanged != null)
            {
                FeatureSelectionChanged(this, EventArgs.Empty);
            }
        }
    }
}
