namespace Telerik.CommonInstaller.Application.Helpers;

public enum RequestedDialogType
{
    Default,
    InstallationInProgress,
    RestartRequired,
    DownloadRetryRequest,
    Cancel
}
