/*
 * Holds the state of a page with a collapsible info pane: the pane's view model, an expanded flag
 * and a Tag string. Each setter raises a property-changed notification only when its value
 * actually changes. Setting IsInfoPaneExpanded to true while it is already true raises nothing for
 * that property. Instead it cycles Tag through an empty string and then "Shake", so a view
 * watching Tag sees two changes and can replay an animation.
 */
using System;
using Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class InfoPanePageViewModelBase: NavigationPageViewModel
    {
        private const string ShakeString = "Shake";
        private InfoPaneViewModelBase infoPaneViewModel;
        private bool isInfoPaneExpanded;
        private string tag;

        public InfoPaneViewModelBase InfoPaneViewModel
        {
            get { return infoPaneViewModel; }
            set
            {
                if (infoPaneViewModel == value)
                {
                    return;
                }

                infoPaneViewModel = value;
                RaisePropertyChanged("InfoPaneViewModel");
            }
        }

        public bool IsInfoPaneExpanded
        {
            get { return isInfoPaneExpanded; }
            set
            {
                // If the pane is already expanded and is asked to expand again, it shakes instead.
                // A repeated false is simply ignored.
                if (isInfoPaneExpanded == value && isInfoPaneExpanded)
                {
                    TriggerShakeAnimation();
                    return;
                }
                else if (isInfoPaneExpanded == value)
                {
                    return;
                }
                isInfoPaneExpanded = value;
                RaisePropertyChanged("IsInfoPaneExpanded");
            }
        }

        public string Tag
        {
            get { return tag; }
            set
            {
                if (tag == value)
                {
                    return;
                }

                tag = value;
                RaisePropertyChanged("Tag");
            }
        }

        private void TriggerShakeAnimation()
        {
            // Clearing Tag first guarantees that the next assignment is a real change. Tag may
            // still hold "Shake" from an earlier shake, and the setter drops equal values.
            Tag = String.Empty;
            Tag = ShakeString;
        }
    }
}
