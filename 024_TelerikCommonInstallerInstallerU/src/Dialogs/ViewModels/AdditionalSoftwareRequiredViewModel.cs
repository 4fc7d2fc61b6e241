/*
 * Holds the data and commands behind the required-software dialog. It keeps a list of software
 * names to display and an optional system requirements URL. Two commands are built once in the
 * constructor: one closes the dialog through its view, and the other opens the URL in a browser.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    public class AdditionalSoftwareRequiredViewModel : ViewModelBase
    {
        private readonly List<string> additionalSoftwareRequired;
        private readonly string systemRequirementsUrl;

        public ICommand CloseCommand { get; private set; }

        public ICommand OpenSystemRequirementsLinkCommand { get; private set; }

        public IView View { get; set; }

        public List<string> AdditionalSoftwareRequired
        {
            get { return this.additionalSoftwareRequired; }
        }

        /// <summary>
        /// False for a null or empty URL, so bindings can tell whether a link exists at all.
        /// </summary>
        public bool HasSystemRequirementsLink
        {
            get { return !string.IsNullOrEmpty(this.systemRequirementsUrl); }
        }

        public string SystemrequirementsUrl
        {
            get { return this.systemRequirementsUrl; }
        }

        public AdditionalSoftwareRequiredViewModel(List<string> additionalSoftwareRequired, string systemRequirementsUrl)
        {
            this.CloseCommand = new DelegateCommand(this.Close);
            this.OpenSystemRequirementsLinkCommand = new DelegateCommand(this.OpenSystemRequirementsLink);
            this.systemRequirementsUrl = systemRequirementsUrl;
            // The list is stored by reference, so later changes the caller makes to it show up
            // through AdditionalSoftwareRequired.
            this.additionalSoftwareRequired = additionalSoftwareRequired;
        }

        private void OpenSystemRequirementsLink(object o)
        {
            BrowserService.Instance.TryOpenUrl(this.SystemrequirementsUrl);
        }

        private void Close(object o)
        {
            // View has to be assigned before this command runs, because the constructor never sets
            // it.
            this.View.Close();
        }
    }
}
