/*
 * Ties the shared estimation details dialog service to this application. The owner goes to the
 * base class, and the window is built by DialogFactory.Instance from the given view model.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class EstimationDetailsDialogService : EstimationDetailsDialolgServiceBase
    {
        public EstimationDetailsDialogService(Window owner)
            : base(owner)
        { }

        protected override Window CreateEstimationDetailsWindow(EstimationDetailsWindowViewModel viewModel)
        {
            return DialogFactory.Instance.CreateEstimationDetailsWindow(viewModel);
        }
    }
}
