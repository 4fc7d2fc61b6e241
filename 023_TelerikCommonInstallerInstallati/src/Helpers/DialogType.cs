/*
 * Dialog kinds a handler may see. ToDialogType never returns RestartRequired or
 * InstallationInProgress.
 */
namespace Telerik.CommonInstaller.Installation.Helpers
{
    public enum DialogType
    {
        Error,
        FatalExit,
        FilesInUse,
        OutOfDiskSpace,
        ResolveSource,
        UserMessage,
        Warning,
        ShowDialog,
        RestartRequired,
        InstallationInProgress
    }
}
