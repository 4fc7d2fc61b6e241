/*
 * Backs a dialog that summarises failed product installations and offers three commands: preview
 * the error reports, open troubleshooting guides, or send the reports and close. All three
 * commands read the same errorInfos list, and ProductSummaries is only exposed for binding.
 * Sending is opt-out, because ShouldSendErrorReport starts as true. None of the commands uses its
 * parameter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels
{
	public class ErrorSummaryDialogViewModel : ViewModelBase
	{
        private readonly IErrorReportDialogService errorReportPreviewService;
        private readonly ITroubleshootingDialogService troubleshootingDialogService;
        private readonly IView view;

        /// <summary>
        /// Shared by all three commands. OpenTroubleshootingDialog casts every item to
        /// IErrorTroubleshootingGuide, and Cast throws InvalidCastException for any item that does
        /// not implement it.
        /// </summary>
        private readonly IList<ProductInstallationErrorInfo> errorInfos;

        public ErrorSummaryDialogViewModel(
            IList<ProductSummaryViewModel> productSummaries,
            IList<ProductInstallationErrorInfo> errorReports,
            IErrorReportDialogService errorReportPreviewService,
            ITroubleshootingDialogService troubleshootingDialogService,
            IView view)
        {
            this.ProductSummaries = productSummaries;
            this.errorInfos = errorReports;

            this.errorReportPreviewService = errorReportPreviewService;
            this.troubleshootingDialogService = troubleshootingDialogService;
            this.view = view;

            // Starts as true, so the reports are sent unless the user clears the option before
            // pressing send.
            this.ShouldSendErrorReport = true;

            this.SendReportCommand = new DelegateCommand(this.SendReport);
            this.PreviewErrorReportCommand = new DelegateCommand(this.DisplayErrorReports);
            this.OpenTroubleshootingDialogCommand = new DelegateCommand(this.OpenTroubleshootingDialog);
        }

        public bool ShouldSendErrorReport { get; set; }

        public ICommand SendReportCommand { get; private set; }

        public ICommand PreviewErrorReportCommand { get; private set; }

        public ICommand OpenTroubleshootingDialogCommand { get; private set; }

        public IList<ProductSummaryViewModel> ProductSummaries { get; private set; }

        private void SendReport(object param)
        {
            // When the option is cleared, no report is built, but the view still closes below.
            if (this.ShouldSendErrorReport)
            {
                // Any exception while building or passing on a report is swallowed, and the
                // remaining infos are skipped with it. The dialog closes either way.
                try
                {
                    foreach (ProductInstallationErrorInfo info in this.errorInfos)
                    {
                        var report = info.GetReport();
                        var errorData = PayloadFactory.GetInstallationLogPayload(report, info.ErrorCategory);
                        // Sends one report per info, each tagged with that info's own error type
                        // and error category.
                        ProductVersionServiceWrapper.Instance.ReportErrorAsync(info.ErrorType, errorData);
                    }
                }
                catch
                {
                }
            }

            this.view.Close();
        }

        private void DisplayErrorReports(object param)
        {
            this.errorReportPreviewService.ShowErrorReportPreview(this.errorInfos);
        }

        private void OpenTroubleshootingDialog(object param)
        {
            // ToArray fixes the set of guides before the dialog opens. A single item that is not a
            // guide makes Cast throw here, before anything is shown.
            var troubleshootingGuides = this.errorInfos.Cast<IErrorTroubleshootingGuide>().ToArray();
            this.troubleshootingDialogService.ShowTroubleshootingDialog(troubleshootingGuides);            
        }
	}
}
