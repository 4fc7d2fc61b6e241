/*
 * Backs the dialog shown for an unexpected exception. The exception constructor sets a fixed title
 * and a short description built by ErrorMessageFactory. It also creates the command that opens the
 * offline installers page in a browser, and the error container that answers the IDataErrorInfo
 * indexer. Title and Description setters only assign their fields and raise no change
 * notification, so bindings see the values present when they first read them.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.Application.Exceptions;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.Application;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    public class ApplicationErrorDialogViewModel : ViewModelBase, IDataErrorInfo
    {
        private const string DialogTitle = "Unexpected error has occurred";

        private readonly DelegateCommand offlineInstallersLinkCommand;
        private readonly ErrorContainer errors;

        private string dialogTitle;
        private string description;

        /// <summary>
        /// Assigns nothing, so the title, description, command and error container all stay null.
        /// </summary>
        public ApplicationErrorDialogViewModel()
        {
        }

        public ApplicationErrorDialogViewModel(Exception e)
        {
            this.Title = DialogTitle;

            var messageFactory = new ErrorMessageFactory();
            // Only the short form of the message is stored; the exception object itself is not
            // kept.
            this.Description = messageFactory.GetShortDescription(e);
            this.offlineInstallersLinkCommand = new DelegateCommand(this.OpenOfflineInstallersPage);
            this.errors = new ErrorContainer();
        }

        public string Title
        {
            get { return this.dialogTitle; }
            set { this.dialogTitle = value; }
        }

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public ICommand OfflineInstallersLinkCommand
        {
            get { return this.offlineInstallersLinkCommand; }
        }

        // IDataErrorInfo
        public string this[string columnName]
        {
            // Returns whatever the container holds for the bound property name.
            get
            {
                return this.errors.GetError(columnName);
            }
        }

        /// <summary>
        /// The command parameter is ignored, and the result of TryOpenUrl is not checked.
        /// </summary>
        private void OpenOfflineInstallersPage(object param)
        {
            BrowserService.Instance.TryOpenUrl(TelerikWebsiteLinks.Instance.OfflineInstallersUri);
        }
    }
}
