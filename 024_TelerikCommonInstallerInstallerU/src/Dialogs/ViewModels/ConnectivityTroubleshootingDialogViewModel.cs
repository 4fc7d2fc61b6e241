/*
 * The dialog shown when the installer cannot reach its services: what failed, an optional link to
 * a troubleshooting page, and the choice to retry or cancel.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    /// <summary>
    /// The view binds to these texts, the link command and the two buttons. Each button is built
    /// with the view passed in here.
    /// </summary>
    public class ConnectivityTroubleshootingDialogViewModel : ViewModelBase
    {
        public ConnectivityTroubleshootingDialogViewModel(string title, string message, string url, IDialogView view)
        {
            this.Title = title;
            this.Message = message;
            this.Url = url;
            this.OpenUrlCommand = new DelegateCommand(this.OpenUrl);
            // The buttons are always Retry then Cancel, in that order, whatever the caller wants.
            // Both get the same view.
            this.Buttons = new List<DialogButton>
            {
                new DialogButton(DialogOption.Retry, view),
                new DialogButton(DialogOption.Cancel, view)
            };
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public string Url { get; private set; }

        /// <summary>
        /// Lets the view hide the link when no URL was passed. Null and the empty string both count
        /// as no link.
        /// </summary>
        public bool HasUrl
        {
            get { return !string.IsNullOrEmpty(this.Url); }
        }

        public ICommand OpenUrlCommand { get; private set; }

        public IList<DialogButton> Buttons { get; private set; }

        /// <summary>
        /// The command parameter is ignored. The stored Url is handed to the shared BrowserService
        /// through TryOpenUrl.
        /// </summary>
        private void OpenUrl(object param)
        {
            BrowserService.Instance.TryOpenUrl(this.Url);
        }
    }
}
