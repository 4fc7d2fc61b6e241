/*
 * Drives the dialog that summarizes failed product installations. It keeps the per-product
 * summaries for display and the raw error infos. It exposes three commands: sending reports, which
 * also closes the dialog; previewing the reports; and opening troubleshooting guides. Preview and
 * troubleshooting are handed to injected dialog services. Sending is on by default and can be
 * switched off through ShouldSendErrorReport before the send command runs.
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
            // Reporting is opt-out: reports go out unless the user clears this flag before
            // pressing send.
            this.ShouldSendErrorReport = true;
            this.SendReportCommand = new DelegateCommand(this.SendReport);
            this.PreviewErrorReportCommand = new DelegateCommand(this.DisplayErrorReports);
            this.OpenTroubleshootingDialogCommand = new DelegateCommand(this.OpenTroubleshootingDialog);
        }

        public bool ShouldSendErrorReport
        {
            get;
            set;
        }

        public ICommand SendReportCommand
        {
            get;
            private set;
        }

        public ICommand PreviewErrorReportCommand
        {
            get;
            private set;
        }

        public ICommand OpenTroubleshootingDialogCommand
        {
            get;
            private set;
        }

        public IList<ProductSummaryViewModel> ProductSummaries
        {
            get;
            private set;
        }

        /// <summary>
        /// Builds one installation-log payload per error info and starts an asynchronous report
        /// tagged with that info's error type. The call is not awaited, so the dialog closes
        /// without waiting for delivery.
        /// </summary>
        private void SendReport(object param)
        {
            if (this.ShouldSendErrorReport)
            {
                // An exception while building or starting any report is swallowed and ends the
                // loop. The remaining error infos are then skipped, but the dialog still closes
                // below.
                try
                {
                    foreach (var errorInfo in this.errorInfos)
                    {
                        var data = PayloadFactory.GetInstallationLogPayload(errorInfo.GetReport(), errorInfo.ErrorCategory);
                        RuntimeServiceClient.Instance.ReportErrorAsync(errorInfo.ErrorType, data);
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
            // Cast requires every error info to implement IErrorTroubleshootingGuide. One that
            // does not throws InvalidCastException when ToArray enumerates the list.
            IErrorTroubleshootingGuide[] troubleShootingGuides =
                this.errorInfos.Cast<IErrorTroubleshootingGuide>().ToArray();
            this.troubleshootingDialogService.ShowTroubleshootingDialog(troubleShootingGuides);
        }
    }
}
