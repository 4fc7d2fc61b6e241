/*
 * The installer's message dialog: a title, a message, optionally the text and details of the
 * exception behind it, and one button per option offered. A button sets the dialog's result to
 * its option and closes it.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    public class InstallerDialogViewModel : ViewModelBase
    {
        public InstallerDialogViewModel(string title, string message, IList<DialogOption> options, IDialogView view)
            : this(title, message, null, null, options, view)
        {
        }

        public InstallerDialogViewModel(string title, string message, string exceptionMessage, string exceptionDetails, IList<DialogOption> options, IDialogView view)
        {
            this.Title = title;
            this.Message = message;
            this.ExceptionMessage = exceptionMessage;
            this.ExceptionDetails = exceptionDetails;
            this.Buttons = options.Select(o => new DialogButton(o, view)).ToList();
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public string ExceptionMessage { get; private set; }

        public string ExceptionDetails { get; private set; }

        public bool HasExceptionDetails
        {
            get { return !string.IsNullOrEmpty(this.ExceptionMessage) || !string.IsNullOrEmpty(this.ExceptionDetails); }
        }

        public IList<DialogButton> Buttons { get; private set; }
    }
}
