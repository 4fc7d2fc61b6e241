/*
 * Empty base for the event data a page view model sends when it asks to navigate.
 */
using System;

namespace Telerik.CommonInstaller.InstallerUIBase.Navigation
{
    public class NavigationEventArgsBase : EventArgs
    {
    }
}
