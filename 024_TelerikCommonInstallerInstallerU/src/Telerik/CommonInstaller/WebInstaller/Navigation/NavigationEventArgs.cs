/*
 * Event data holding a single navigation action, fixed at construction and readable but not
 * settable from outside.
 */
namespace Telerik.CommonInstaller.WebInstaller.Navigation
{
    using Telerik.CommonInstaller.InstallerUIBase.Navigation;

    public class NavigationEventArgs : NavigationEventArgsBase
    {
        public NavigationEventArgs(NavigationAction action)
        {
            this.Action = action;
        }

        public NavigationAction Action { get; private set; }
    }
}
