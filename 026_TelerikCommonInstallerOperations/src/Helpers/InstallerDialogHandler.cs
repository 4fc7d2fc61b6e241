/*
 * Adapts the installer library's dialog handler base class to a delegate. Each dialog request
 * (message, dialog type and buttons) goes to the delegate from an operation's start info, and the
 * delegate's answer is returned.
 */
using Telerik.CommonInstaller.Installation.DialogHandler;
using Telerik.CommonInstaller.Installation.Helpers;

namespace Telerik.CommonInstaller.Operations.Helpers
{
    /// <summary>
    /// Hands the installers' dialog requests to the delegate an operation's start info carries.
    /// </summary>
    internal class InstallerDialogHandler : DialogHandlerBase
    {
        private readonly HandleInstallerDialogDelegate handleInstallerDialog;

        public InstallerDialogHandler(HandleInstallerDialogDelegate handleInstallerDialog)
        {
            this.handleInstallerDialog = handleInstallerDialog;
        }

        public override InstallerMessageResult OnDialogRequest(string message, DialogType dialogType, InstallerMessageButtons buttons)
        {
            return this.handleInstallerDialog(message, dialogType, buttons);
        }
    }
}
