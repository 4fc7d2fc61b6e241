/*
 * One step of the wizard's step bar: its title and whether the wizard has passed it, is on it, or
 * has yet to reach it.
 */
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Helpers
{
    public class NavigationBarItem : ViewModelBase
    {
        private NavigationBarItemState navigationBarItemState;

        public NavigationBarItem(string title)
        {
            this.Title = title;
            this.NavigationBarItemState = NavigationBarItemState.NotPassed;
        }

        public string Title { get; private set; }

        public NavigationBarItemState NavigationBarItemState
        {
            get
            {
                return this.navigationBarItemState;
            }

            set
            {
                if (this.navigationBarItemState == value)
                {
                    return;
                }

                this.navigationBarItemState = value;
                this.RaisePropertyChanged(nameof(this.NavigationBarItemState));
            }
        }
    }
}
