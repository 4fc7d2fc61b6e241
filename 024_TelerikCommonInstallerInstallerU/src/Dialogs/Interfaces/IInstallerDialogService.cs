using System.Collections.Generic;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces
{
    public interface IInstallerDialogService
    {
        void ShowDialog(string title, string message);

        /// <summary>
        /// Shows a dialog with user defined name and answer options.
        /// </summary>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="message">The message which explains the reason for the dialog's appearance.</param>
        /// <param name="options">Arguments of specific answers which are meaningful for invoking method.</param>
        /// <returns>DialogOption value which indicates user's choice.</returns>
        DialogOption ShowDialog(string title, string message, IList<DialogOption> options);

        DialogOption ShowDialog(string title, string message, string exceptionMessage, string exceptionDetails, IList<DialogOption> options);

        DialogOption ShowDialog(string title, string message, IList<DialogOption> options, RequestedDialogType requestedDialogType);
    }
}
