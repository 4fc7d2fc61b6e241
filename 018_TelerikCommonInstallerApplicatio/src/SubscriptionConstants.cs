/*
 * Two shared integer offsets: one named for the control panel, one default.
 */
namespace Telerik.CommonInstaller.Application
{
    public class SubscriptionConstants
    {
        public static readonly int ControlPanelOffset = 455;
        public static readonly int DefaultOffset = 60;
    }
}
