/*
 * Shows the program's estimation details window over the owner.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService
{
    /// <summary>
    /// A subclass builds the estimation details window from the view model. The base owns and
    /// centres it and shows it modally.
    /// </summary>
    public abstract class EstimationDetailsDialolgServiceBase : DialogServiceBase, IEstimationDetailsDialogService
    {
        protected EstimationDetailsDialolgServiceBase(Window owner)
            : base(owner)
        {
        }

        public void ShowEstimationDetailsDialog(EstimationDetailsWindowViewModel viewModel)
        {
            var window = this.CreateEstimationDetailsWindow(viewModel);
            // This must precede ShowDialog, because the start location is read only when the
            // window first opens.
            this.InitializeWindow(window);
            // Returns after the user closes the window. Its dialog result is dropped.
            window.ShowDialog();
        }

        /// <summary>
        /// Expected to hand back a fresh window on each call.
        /// </summary>
        protected abstract Window CreateEstimationDetailsWindow(EstimationDetailsWindowViewModel viewModel);
    }
}
