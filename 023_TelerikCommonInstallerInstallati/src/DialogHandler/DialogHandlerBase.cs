/*
 * Lets a subclass answer Windows Installer dialog requests in this library's own enums. ShowDialog
 * converts the message type and buttons, calls OnDialogRequest, then converts the answer back.
 */
namespace Telerik.CommonInstaller.Installation.DialogHandler
{
    using Microsoft.Deployment.WindowsInstaller;

    using Telerik.CommonInstaller.Installation.Helpers;

    public abstract class DialogHandlerBase
    {
        public abstract InstallerMessageResult OnDialogRequest(string message, DialogType dialogType, InstallerMessageButtons buttons);

        internal virtual MessageResult ShowDialog(string message, InstallMessage installMessage, MessageButtons buttons)
        {
            // A handler returning Close makes ToMessageResult throw InvalidCastException, because
            // it has no case for Close.
            return this.OnDialogRequest(message, installMessage.ToDialogType(), buttons.ToInstallerMessageButtons()).ToMessageResult();
        }
    }
}
