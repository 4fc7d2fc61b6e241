/*
 * Answers a dialog handler returns. Every one except Close converts back to MessageResult.
 */
namespace Telerik.CommonInstaller.Installation.Helpers
{
    public enum InstallerMessageResult
    {
        Error,
        None,
        OK,
        Close,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No
    }
}
