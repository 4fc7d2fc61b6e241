/*
 * Contract for showing the required-software dialog from a view model, so callers need not know
 * the concrete window.
 */
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;


namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces
{
    public interface IAdditionalSoftwareRequiredDialogService
    {
        void ShowAdditionalSoftwareRequiredDialog(AdditionalSoftwareRequiredViewModel viewModel);
    }
}
