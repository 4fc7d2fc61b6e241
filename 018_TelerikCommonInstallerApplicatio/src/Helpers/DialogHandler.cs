/*
 * Each public method builds a title and an option list, raises DialogRequested through
 * RequestDialog, and turns the DialogOption left in the event args into its own result: a bool for
 * the two retry questions, or an InstallerMessageResult for installer messages. The answer is read
 * as soon as the handler returns, so a handler must set DialogResult before it returns.
 */
using System;
using System.Collections.Generic;
using Telerik.CommonInstaller.Installation.Helpers;

namespace Telerik.CommonInstaller.Application.Helpers
{
    /// <summary>
    /// Turns the questions of the download and installation operations into DialogRequested events and waits for
    /// the answer the handler sets. With no handler the answer is None: no retry, and the installer gets None.
    /// </summary>
    public class DialogHandler
    {
        private const string InstallerDialogTitle = "Installation";
        private const string ConnectionProblemTitle = "Download failed";
        private const string HashMismatchTitle = "Corrupted download";

        public event EventHandler<DialogRequestedEventArgs> DialogRequested;

        public bool CheckShouldRetryDownloadOnConnectionProblem(string message)
        {
            var options = new List<DialogOption> { DialogOption.Retry, DialogOption.Cancel };
            // Only Retry counts as yes; Cancel, None or any other option returns false.
            return this.RequestDialog(ConnectionProblemTitle, message, options, RequestedDialogType.FailedConnectivityDialog) == DialogOption.Retry;
        }

        public bool CheckShouldRetryDownloadOnHashMismatch(string message)
        {
            var options = new List<DialogOption> { DialogOption.Retry, DialogOption.Cancel };
            // The same Retry or Cancel question as above, but shown as a plain installer dialog
            // under the corrupted-download title.
            return this.RequestDialog(HashMismatchTitle, message, options, RequestedDialogType.InstallerDialog) == DialogOption.Retry;
        }

        public InstallerMessageResult OnInstallerDialogRequest(string message, DialogType dialogType, InstallerMessageButtons buttons)
        {
            // The installer's button set becomes the option list, and its dialog type picks the
            // kind of dialog.
            var result = this.RequestDialog(InstallerDialogTitle, message, buttons.ToDialogOptionsList(), ToRequestedDialogType(dialogType));

            InstallerMessageResult installerResult;
            // The result is mapped by enum name: Retry becomes InstallerMessageResult.Retry if
            // that enum has a member with that name, and a name with no match gives None.
            return Enum.TryParse(result.ToString(), out installerResult) ? installerResult : InstallerMessageResult.None;
        }

        private static RequestedDialogType ToRequestedDialogType(DialogType dialogType)
        {
            switch (dialogType)
            {
                case DialogType.RestartRequired:
                    return RequestedDialogType.RestartRequired;
                case DialogType.InstallationInProgress:
                    return RequestedDialogType.InstallationInProgress;
                // Error and FatalExit share the Error dialog, and any other value falls back to
                // the generic installer dialog.
                case DialogType.Error:
                case DialogType.FatalExit:
                    return RequestedDialogType.Error;
                default:
                    return RequestedDialogType.InstallerDialog;
            }
        }

        private DialogOption RequestDialog(string title, string message, IList<DialogOption> options, RequestedDialogType dialogType)
        {
            // Copying the delegate to a local means a subscriber removing itself between the null
            // check and the call cannot leave a null delegate to invoke.
            var handler = this.DialogRequested;
            if (handler == null)
            {
                return DialogOption.None;
            }

            var args = new DialogRequestedEventArgs(title, message, options, dialogType);
            handler(this, args);
            // Every subscriber gets the same args object, so with several subscribers the last
            // DialogResult set is the one returned.
            return args.DialogResult;
        }
    }
}
