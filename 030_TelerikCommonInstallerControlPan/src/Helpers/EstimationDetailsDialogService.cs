/*
 * Supplies the estimation details window to the shared base service by handing its construction to
 * the DialogFactory singleton. The owner window is passed straight to the base.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
	public class EstimationDetailsDialogService : EstimationDetailsDialolgServiceBase
	{
		public EstimationDetailsDialogService(Window owner)
			: base(owner)
		{
		}

		protected override Window CreateEstimationDetailsWindow(EstimationDetailsWindowViewModel viewModel)
		{
			return DialogFactory.Instance.CreateEstimationDetailsWindow(viewModel);
		}
	}
}
