/*
 * Shows a dialog about blocking issues, described by a view model that the caller prepares.
 */
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces
{
    public interface IBlockingIssuesInfoDialogService
    {
        void ShowBlockingIssuesInfoDialog(BlockingIssuesInfoViewModel viewModel);
    }
}
