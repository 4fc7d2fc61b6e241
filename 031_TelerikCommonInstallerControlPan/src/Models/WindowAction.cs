/*
 * Enum of three actions, Close, RemindLater and Open; Close is the default value 0.
 */
namespace Telerik.CommonInstaller.ControlPanel.Notifier.Models
{
    public enum WindowAction
    {
        Close,
        RemindLater,
        Open
    }
}
