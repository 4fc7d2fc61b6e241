/*
 * Shows the program's window explaining why a product cannot be installed, over the owner.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService
{
    /// <summary>
    /// A subclass only builds the window. The base makes it owned by the service's owner, centred
    /// on it and absent from the taskbar, then shows it modally.
    /// </summary>
    public abstract class BlockingIssuesInfoDialogServiceBase : DialogServiceBase, IBlockingIssuesInfoDialogService
    {
        protected BlockingIssuesInfoDialogServiceBase(Window owner)
            : base(owner)
        {
        }

        public void ShowBlockingIssuesInfoDialog(BlockingIssuesInfoViewModel viewModel)
        {
            var window = this.BlockingIssuesInfoWindow(viewModel);
            // Must run before ShowDialog, because WPF applies the startup location only when the
            // window is first shown.
            this.InitializeWindow(window);
            // Blocks until the user closes the window. Any dialog result is ignored.
            window.ShowDialog();
        }

        /// <summary>
        /// Should return a new window each call, since WPF cannot show a window again once it has
        /// been closed.
        /// </summary>
        protected abstract Window BlockingIssuesInfoWindow(BlockingIssuesInfoViewModel viewModel);
    }
}
