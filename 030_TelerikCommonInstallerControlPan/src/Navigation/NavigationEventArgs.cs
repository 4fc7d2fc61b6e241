using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using System;

namespace Telerik.CommonInstaller.ControlPanel.Navigation
{
    /// <summary>
    /// Holds the arguments of a navigation event.
    /// </summary>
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

        /// <summary>
        /// Gets the action to perform.
        /// </summary>
        public NavigationAction Action { get; private set; }

        /// <summary>
        /// Gets an argument that can be passed to handlers of the navigation event.
        /// </summary>
        public object Argument { get; private set; }
    }
}
