/*
 * Dialogs that can be requested, including progress, restart, connectivity failure, error and
 * cancel.
 */
namespace Telerik.CommonInstaller.Application.Helpers;

public enum RequestedDialogType
{
    InstallerDialog,
    InstallationInProgress,
    RestartRequired,
    FailedConnectivityDialog,
    Cancel,
    Error,
    CancelDialog
}
