/*
 * Shows a modal window that lists additional required software. A subclass supplies the concrete
 * window for a given view model. The shared method then prepares that window through the base
 * class and shows it.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService
{
    public abstract class AdditionalSoftwareRequiredDialogServiceBase : DialogServiceBase, IAdditionalSoftwareRequiredDialogService
    {
        protected abstract Window AdditionalSoftwareRequiredWindow(AdditionalSoftwareRequiredViewModel viewModel);

        public AdditionalSoftwareRequiredDialogServiceBase(Window owner) :
            base(owner)
        {
        }

        public void ShowAdditionalSoftwareRequiredDialog(AdditionalSoftwareRequiredViewModel viewModel)
        {
            var dialog = AdditionalSoftwareRequiredWindow(viewModel);
            InitializeWindow(dialog);
            // ShowDialog blocks the caller until the window is closed.
            dialog.ShowDialog();
        }
    }
}
