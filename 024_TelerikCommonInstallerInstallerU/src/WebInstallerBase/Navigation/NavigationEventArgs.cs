/*
 * Carries the NavigationAction a page requests, so whoever handles the navigation request knows
 * which step to show next.
 */
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Navigation
{
    public class NavigationEventArgs : NavigationEventArgsBase
    {
        public NavigationEventArgs(NavigationAction action)
        {
            this.Action = action;
        }

        public NavigationAction Action { get; private set; }
    }
}
