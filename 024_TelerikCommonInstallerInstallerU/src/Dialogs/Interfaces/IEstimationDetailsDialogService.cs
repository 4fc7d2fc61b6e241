/*
 * Shows estimation details in a dialog built around a view model that the caller supplies.
 */
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces
{
    public interface IEstimationDetailsDialogService
    {
        void ShowEstimationDetailsDialog(EstimationDetailsWindowViewModel viewModel);
    }
}
