/*
 * Lists three window outcomes: close, remind later and open.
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
