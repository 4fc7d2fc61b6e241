/*
 * Carries a navigation action and an optional argument from a page view model to the navigation
 * controller; Argument stays null when the one-parameter constructor is used.
 */
namespace Telerik.CommonInstaller.ControlPanel.Navigation
{
    using Telerik.CommonInstaller.InstallerUIBase.Navigation;

    public class NavigationEventArgs : NavigationEventArgsBase
    {
        public NavigationEventArgs(NavigationAction action)
        {
            this.Action = action;
        }

        public NavigationEventArgs(NavigationAction action, object argument)
            : this(action)
        {
            this.Argument = argument;
        }

        public NavigationAction Action { get; private set; }
        public object Argument { get; private set; }
    }
}
