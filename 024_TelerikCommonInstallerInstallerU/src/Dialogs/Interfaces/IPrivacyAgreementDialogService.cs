/*
 * Shows the privacy agreement dialog, driven by a view model that the caller prepares.
 */
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces
{
    public interface IPrivacyAgreementDialogService
    {
        void ShowPrivacyAgreementDialog(PrivacyAgreementDialogViewModel viewModel);
    }
}
