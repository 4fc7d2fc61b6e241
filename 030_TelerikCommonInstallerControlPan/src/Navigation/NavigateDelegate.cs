/*
 * Callback signature that receives navigation event arguments and returns nothing.
 */
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.Navigation
{
    public delegate void NavigateDelegate(NavigationEventArgsBase args);
}
