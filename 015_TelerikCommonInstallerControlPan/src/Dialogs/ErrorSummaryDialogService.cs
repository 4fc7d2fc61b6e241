/*
 * Builds and shows the modal error summary for product installation errors. ShowErrorSummary
 * creates the window and lets the base class set it up. It then builds preview and troubleshooting
 * services on that new window rather than on this service's owner. It passes them, with the
 * summaries and error infos, to the view model that becomes the window's DataContext.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.ControlPanel.Dialogs.Interfaces;
using Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
	/// <summary>
	/// Shows an error summary dialog for product installation errors.
	/// </summary>
	public class ErrorSummaryDialogService : DialogServiceBase, IErrorSummaryDialogService
	{
		public ErrorSummaryDialogService(Window owner)
			: base(owner)
		{
		}

		public void ShowErrorSummary(IList<ProductSummaryViewModel> productSummaries,
			IList<ProductInstallationErrorInfo> errorInfos)
		{
			var window = new ErrorSummaryDialog();
			// Base setup runs before the window is handed to the child services and shown.
			base.InitializeWindow(window);
			var errorReportPreviewService = new ErrorReportPreviewService(window);
			var troubleshootingDialogService = new TroubleshootingDialogService(window);

			var errorSummaryDialogViewModel = new ErrorSummaryDialogViewModel(
				productSummaries,
				errorInfos,
				errorReportPreviewService,
				troubleshootingDialogService,
				window);

			window.DataContext = errorSummaryDialogViewModel;

			// Blocks until the summary window closes, and reports nothing about how it closed.
			window.ShowDialog();
		}
	}
}
