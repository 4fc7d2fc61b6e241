/*
 * Builds the error summary window, gives it a view model together with preview and troubleshooting
 * services tied to that window, and shows it modally.
 */
using System.Windows;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    using System.Collections.Generic;

    using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
    using Telerik.CommonInstaller.ControlPanel.Dialogs.Interfaces;
    using Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels;
    using Telerik.CommonInstaller.ControlPanel.Helpers;
    using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;

    public class ErrorSummaryDialogService : DialogServiceBase, IErrorSummaryDialogService
    {
        public ErrorSummaryDialogService(Window owner) : base(owner)
        {
        }

        public void ShowErrorSummary(IList<ProductSummaryViewModel> productSummaries, IList<ProductInstallationErrorInfo> errorInfos)
        {
            var successDialog = new ErrorSummaryDialog();
            // Runs the base class window setup before any child service or the view model refers
            // to the dialog.
            this.InitializeWindow(successDialog);

            // Both services are constructed with the summary dialog rather than this service's
            // owner window.
            var errorReportPreviewService = new ErrorReportPreviewService(successDialog);
            var troubleshootingDialogService = new TroubleshootingDialogService(successDialog);

            var viewModel = new ErrorSummaryDialogViewModel(productSummaries, errorInfos, errorReportPreviewService, troubleshootingDialogService, successDialog);

            successDialog.DataContext = viewModel;

            // Blocks until the dialog closes; the DataContext is set first so bindings already
            // have data when the window appears.
            successDialog.ShowDialog();
        }
    }
}
