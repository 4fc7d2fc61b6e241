using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    /// <summary>
    /// Base View Model for pages having info pane.
    /// </summary>
    public class InfoPanePageViewModelBase : NavigationPageViewModel
    {
        private const string ShakeString = "Shake";
        private InfoPaneViewModelBase infoPaneViewModel;
        private bool isInfoPaneExpanded;
        private string tag;

        /// <summary>
        /// Gets or sets the info pane view model.
        /// </summary>
        /// <value>
        /// The info pane view model.
        /// </value>
        public InfoPaneViewModelBase InfoPaneViewModel
        {
            get
            {
                return this.infoPaneViewModel;
            }
            set
            {
                if (this.infoPaneViewModel == value)
                {
                    return;
                }

                this.infoPaneViewModel = value;
                this.RaisePropertyChanged("InfoPaneViewModel");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the info pane is expanded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is info pane expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsInfoPaneExpanded
        {
            get
            {
                return this.isInfoPaneExpanded;
            }
            set
            {
                if (this.isInfoPaneExpanded == value && isInfoPaneExpanded == true)
                {
                    TriggerShakeAnimation();
                    return;
                }
                if (this.isInfoPaneExpanded == value)
                {
                    return;
                }

                this.isInfoPaneExpanded = value;
                this.RaisePropertyChanged("IsInfoPaneExpanded");
            }
        }

        public string Tag
        {
            get
            {
                return tag;
            }
            set
            {
                if (tag == value)
                {
                    return;
                }

                tag = value;
                this.RaisePropertyChanged("Tag");
            }
        }

        private void TriggerShakeAnimation()
        {
            Tag = string.Empty;
            Tag = ShakeString;
        }
    }
}
