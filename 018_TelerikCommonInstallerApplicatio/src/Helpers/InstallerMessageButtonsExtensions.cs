using System;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public static class InstallerMessageButtonsExtensions
    {
        /// <summary>
        /// Turns an installer message button set into an ordered list of DialogOption values,
        /// building a new list on every call. Options are added in the order they are listed by the
        /// button set, so YesNoCancel gives Yes, No, Cancel and RetryCancel gives Retry, Cancel.
        /// </summary>
        public static List<DialogOption> ToDialogOptionsList(this Telerik.CommonInstaller.Installation.Helpers.InstallerMessageButtons buttons)
        {
            List<DialogOption> dialogOptions = new List<DialogOption>();
            switch (buttons)
            {
                case Telerik.CommonInstaller.Installation.Helpers.InstallerMessageButtons.AbortRetryIgnore:
                    dialogOptions.Add(DialogOption.Abort);
                    dialogOptions.Add(DialogOption.Retry);
                    dialogOptions.Add(DialogOption.Ignore);
                    break;

                case Telerik.CommonInstaller.Installation.Helpers.InstallerMessageButtons.OK:
                    dialogOptions.Add(DialogOption.OK);
                    break;

                case Telerik.CommonInstaller.Installation.Helpers.InstallerMessageButtons.OKCancel:
                    dialogOptions.Add(DialogOption.OK);
                    dialogOptions.Add(DialogOption.Cancel);
                    break;

                case Telerik.CommonInstaller.Installation.Helpers.InstallerMessageButtons.RetryCancel:
                    dialogOptions.Add(DialogOption.Retry);
                    dialogOptions.Add(DialogOption.Cancel);
                    break;

                case Telerik.CommonInstaller.Installation.Helpers.InstallerMessageButtons.YesNo:
                    dialogOptions.Add(DialogOption.Yes);
                    dialogOptions.Add(DialogOption.No);
                    break;

                case Telerik.CommonInstaller.Installation.Helpers.InstallerMessageButtons.YesNoCancel:
                    dialogOptions.Add(DialogOption.Yes);
                    dialogOptions.Add(DialogOption.No);
                    dialogOptions.Add(DialogOption.Cancel);
                    break;

                default:
                    // Any value without a case here throws InvalidOperationException with the
                    // value in the message. This includes a number cast to the enum that matches
                    // no named member.
                    throw new InvalidOperationException("Unexpected InstallerMessageButtons value: " + buttons.ToString());
            }

            return dialogOptions;
        }
    }
}
