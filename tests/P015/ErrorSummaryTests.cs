/*
 * Builds an error summary over one successful product and one failed installation, then runs its
 * preview, troubleshooting and send commands in turn. A single fake serves as the report dialog
 * service, the troubleshooting dialog service and the view. The test then checks that it received
 * the same failure, was closed, and that the error reached ServicesStandIn.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P015
{
    // The error summary a failed installation opens (the progress page opens it through the WPF
    // dispatcher, which Mono lacks: README): its report preview, troubleshooting and send-and-close.
    [Collection(ServicesStandIn.Collection)]
    public class ErrorSummaryTests
    {
        [Fact]
        public void TheSummaryShowsTheReportsAndTheirGuidesAndSendsTheReportsAsItCloses()
        {
            var failure = new ProductInstallationErrorInfo("Reports could not be installed", "msiexec returned 1603",
                new ProductInfo("Reports", "2.0.0", "Trial"), "Install", "reports.msi", ErrorClassifier.TelerikProductInstallation);
            var done = new ProductSummaryViewModel("UI Kit", "2.0.0", "Free", "UI", FinishState.Successful);
            var dialogs = new Dialogs();
            // The same Dialogs instance is passed three times, once for each role, so one object
            // records every call.
            var summary = new ErrorSummaryDialogViewModel(new[] { done }, new[] { failure }, dialogs, dialogs, dialogs);

            summary.PreviewErrorReportCommand.Execute(null);
            summary.OpenTroubleshootingDialogCommand.Execute(null);
            // Sending is last because it also closes the view, which the test checks through
            // Closed.
            summary.SendReportCommand.Execute(null);

            // Assert.Same requires the summary to hand the caller's ProductInstallationErrorInfo
            // through as is, not a rebuilt one.
            Assert.Same(failure, dialogs.Previewed.Single());
            Assert.Same(failure, dialogs.Guides.Single());
            Assert.True(dialogs.Closed);
            // The report is sent in the background, so Arrived waits for an error whose
            // Data.ErrorDetails holds the failure's details. A missing ErrorDetails is treated as
            // an empty string.
            Assert.NotNull(ControlPanelServices.Arrived("errors", e => ((string)e["Data"]["ErrorDetails"] ?? "").Contains("msiexec returned 1603")));
        }

        /// <summary>The error summary's dialogs: they keep what they are asked to show.</summary>
        private sealed class Dialogs : IErrorReportDialogService, ITroubleshootingDialogService, IView
        {
            /// <summary>
            /// Stays null until the summary asks for a preview. It keeps the list the summary
            /// passes.
            /// </summary>
            public IList<ProductInstallationErrorInfo> Previewed { get; private set; }

            public IList<IErrorTroubleshootingGuide> Guides { get; private set; }

            public bool Closed { get; private set; }

            public void ShowErrorReportPreview(IList<ProductInstallationErrorInfo> errorReports)
            {
                this.Previewed = errorReports;
            }

            public void ShowTroubleshootingDialog(IList<IErrorTroubleshootingGuide> items)
            {
                this.Guides = items;
            }

            public void Close()
            {
                this.Closed = true;
            }
        }
    }
}
