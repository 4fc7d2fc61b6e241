/*
 * Adds a command to the product view model that opens a dialog explaining why the product's
 * installation is blocked. The constructor copies the system-requirements link and short
 * description from the ProductVersion and builds the dialog's view model once, and every run of
 * the command reuses that same instance. Running the command first logs the blocked installation
 * attempt through RuntimeServiceClient, then shows the dialog through the injected service.
 */
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels;
using System.Windows.Input;

namespace Telerik.CommonInstaller.WebInstaller.Controls.ViewModels
{
    public class WebInstallerProductViewModel : ProductViewModel
    {
        private readonly DelegateCommand openBlockingIssuesInfoDialogCommand;
        private readonly BlockingIssuesInfoViewModel blockingIssuesInfoViewModel;

        private IBlockingIssuesInfoDialogService blockingIssuesInfoDialogService;

        private string systemRequirementsLink;
        
        public WebInstallerProductViewModel(ProductVersion product, IBlockingIssuesInfoDialogService blockingIssuesInfoDialogService) : base(product)
        {
            this.blockingIssuesInfoDialogService = blockingIssuesInfoDialogService;
            this.openBlockingIssuesInfoDialogCommand = new DelegateCommand(this.OpenBlockingIssuesInfoDialog);
            this.systemRequirementsLink = product.SystemRequirementsLink;
            this.BlockingIssuesShortDescription = product.BlockingIssuesShortDescription;

            // Must come after BlockingIssuesShortDescription is set, because the value is passed
            // in here and would otherwise still be null.
            this.blockingIssuesInfoViewModel = new BlockingIssuesInfoViewModel(this.Product.Name, this.BlockingIssuesShortDescription, this.InstallationBlockingIssues, this.systemRequirementsLink);
        }

        public ICommand OpenBlockingIssuesInfoDialogCommand
        {
            get
            {
                return this.openBlockingIssuesInfoDialogCommand;
            }
        }

        public string BlockingIssuesShortDescription { get; private set; }

        private void OpenBlockingIssuesInfoDialog(object obj)
        {
            this.TrackBlockedProductInstallationIntention();
            // The same view model instance is shown on every open, so it reflects the values taken
            // at construction.
            this.blockingIssuesInfoDialogService.ShowBlockingIssuesInfoDialog(this.blockingIssuesInfoViewModel);
        }

        private void TrackBlockedProductInstallationIntention()
        {
            // The call's result is not used, and the dialog is shown straight after the call
            // returns.
            RuntimeServiceClient.Instance.LogBlockedProductInstallationIntentionAsync(this.Product.Code, this.Product.Name, this.InstallationBlockingIssues);
        }
    }
}
