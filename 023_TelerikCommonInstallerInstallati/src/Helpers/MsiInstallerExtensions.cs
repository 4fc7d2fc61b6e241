/*
 * Converts between the Windows Installer library's message enums and this library's dialog enums.
 * Each method is a switch that pairs values by name and throws InvalidCastException for any value
 * it does not list. DialogHandlerBase.ShowDialog uses all three. Message type and buttons go out
 * to the handler through ToDialogType and ToInstallerMessageButtons, and the handler's answer
 * returns through ToMessageResult. A throw therefore happens either before the handler runs or
 * after it has already answered.
 */
namespace Telerik.CommonInstaller.Installation.Helpers
{
    using System;

    using Microsoft.Deployment.WindowsInstaller;

    internal static class MsiInstallerExtensions
    {
        /// <summary>
        /// Maps each of the six button sets to the member of the same name. Matching is by name,
        /// not by numeric value.
        /// </summary>
        public static InstallerMessageButtons ToInstallerMessageButtons(this MessageButtons buttons)
        {
            switch (buttons)
            {
                case MessageButtons.AbortRetryIgnore:
                    return InstallerMessageButtons.AbortRetryIgnore;
                case MessageButtons.OK:
                    return InstallerMessageButtons.OK;
                case MessageButtons.OKCancel:
                    return InstallerMessageButtons.OKCancel;
                case MessageButtons.RetryCancel:
                    return InstallerMessageButtons.RetryCancel;
                case MessageButtons.YesNo:
                    return InstallerMessageButtons.YesNo;
                case MessageButtons.YesNoCancel:
                    return InstallerMessageButtons.YesNoCancel;
                default:
                    // Reached only by a value outside the six cases, such as an undefined number
                    // cast to MessageButtons. The value is put in the message so the failing input
                    // shows up in logs.
                    throw new InvalidCastException("Could not convert MessageButtons to InstallerMessageButtons with value " + buttons.ToString());
            }
        }

        /// <summary>
        /// Nine of the ten InstallerMessageResult members map to the MessageResult of the same
        /// name. For example, Yes returns MessageResult.Yes. Close has no case and falls to the
        /// throw.
        /// </summary>
        public static MessageResult ToMessageResult(this InstallerMessageResult result)
        {
            switch (result)
            {
                case InstallerMessageResult.Abort:
                    return MessageResult.Abort;
                case InstallerMessageResult.Cancel:
                    return MessageResult.Cancel;
                case InstallerMessageResult.Error:
                    return MessageResult.Error;
                case InstallerMessageResult.Ignore:
                    return MessageResult.Ignore;
                case InstallerMessageResult.No:
                    return MessageResult.No;
                case InstallerMessageResult.None:
                    return MessageResult.None;
                case InstallerMessageResult.OK:
                    return MessageResult.OK;
                case InstallerMessageResult.Retry:
                    return MessageResult.Retry;
                case InstallerMessageResult.Yes:
                    return MessageResult.Yes;
                default:
                    // Also reached for Close, so handlers must not return it from OnDialogRequest.
                    throw new InvalidCastException("Could not convert InstallerMessageResult to MessageResult with value " + result.ToString());
            }
        }

        /// <summary>
        /// Handles eight InstallMessage kinds, and one name differs: User becomes
        /// DialogType.UserMessage. Any other kind, such as Progress or Info, reaches the default
        /// and throws. Callers must send only dialog messages through here.
        /// </summary>
        public static DialogType ToDialogType(this InstallMessage message)
        {
            switch (message)
            {
                case InstallMessage.Error:
                    return DialogType.Error;
                case InstallMessage.Warning:
                    return DialogType.Warning;
                case InstallMessage.User:
                    return DialogType.UserMessage;
                case InstallMessage.OutOfDiskSpace:
                    return DialogType.OutOfDiskSpace;
                case InstallMessage.ShowDialog:
                    return DialogType.ShowDialog;
                case InstallMessage.ResolveSource:
                    return DialogType.ResolveSource;
                case InstallMessage.FilesInUse:
                    return DialogType.FilesInUse;
                case InstallMessage.FatalExit:
                    return DialogType.FatalExit;
                // The message includes the unmapped InstallMessage value, so the log shows which
                // kind was passed.
                default:
                    throw new InvalidCastException("Could not convert InstallMessage to DialogType with value " + message.ToString());
            }
        }
    }
}
