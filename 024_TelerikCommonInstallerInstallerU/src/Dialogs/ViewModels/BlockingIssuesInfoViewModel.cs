/*
 * Presents the issues that block a product's installation. Commands close the dialog or open a
 * system requirements page or a fixed support page in the browser. The constructor stores all
 * display data once; the properties have private setters and raise no notifications. The View must
 * be assigned before CloseCommand runs, because closing goes through it.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    public class BlockingIssuesInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// The fixed page opened by OpenSubmitSupportLinkCommand, the same for every product.
        /// </summary>
        private const string SubmitSupportUrl = @"https://www.telerik.com/account/support-tickets";
        private string systemRequirementsUrl;

        /// <summary>
        /// The issues list is stored by reference, so later changes to it by the caller show
        /// through BlockingIssues.
        /// </summary>
        public BlockingIssuesInfoViewModel(string productName, string title, List<string> blockingIssues, string systemRequirementsUrl)
        {
            this.CloseCommand = new DelegateCommand(this.Close);
            this.OpenSystemRequirementsLinkCommand = new DelegateCommand(this.OpenSystemRequirementsLink);
            this.OpenSubmitSupportLinkCommand = new DelegateCommand(this.OpenSubmitSupportLink);

            this.ProductName = productName;
            this.Title = title;
            this.systemRequirementsUrl = systemRequirementsUrl;
            this.BlockingIssues = blockingIssues;
        }

        /// <summary>
        /// Assigned by whoever creates the window; the Close command calls Close on it.
        /// </summary>
        public IView View { get; set; }

        public ICommand CloseCommand { get; private set; }

        public ICommand OpenSystemRequirementsLinkCommand { get; private set; }

        public ICommand OpenSubmitSupportLinkCommand { get; private set; }

        public List<string> BlockingIssues { get; private set; }

        public string Title { get; private set; }

        public string ProductName { get; private set; }

        /// <summary>
        /// Lets the view hide the requirements link: false when the URL passed to the constructor
        /// was null or empty.
        /// </summary>
        public bool HasSystemRequirementsLink
        {
            get { return !string.IsNullOrEmpty(this.systemRequirementsUrl); }
        }

        private void OpenSystemRequirementsLink(object o)
        {
            BrowserService.Instance.TryOpenUrl(this.systemRequirementsUrl);
        }

        private void OpenSubmitSupportLink(object o)
        {
            BrowserService.Instance.TryOpenUrl(SubmitSupportUrl);
        }

        private void Close(object o)
        {
            this.View.Close();
        }
    }
}
