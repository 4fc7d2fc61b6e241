using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P024
{
    // The summary after an installation: each product's result, and for a failure the error report the
    // user can preview before it is sent.
    [Collection(ServicesStandIn.Collection)]
    public class SummaryPageTests
    {
        [Fact]
        public void AFailedInstallationOffersItsErrorReportForPreview()
        {
            using (var products = new InstallProducts())
            {
                var failed = products.Product("Failed", false);
                var succeeded = products.Product("Succeeded", false);
                // Only the failed action carries an error info, because the successful one passes
                // null, so the list shown for preview holds this entry alone.
                var error = new ProductInstallationErrorInfo("The package could not be installed", "exit code 1603", new ProductInfo("Failed"), "Install", "Failed.msi", ErrorClassifier.TelerikProductInstallation);
                var summary = new InstallationSummary();
                summary.Add(new ActionSummary(succeeded, FinishState.Successful, null, ActionSummary.ActionType.Install));
                summary.Add(new ActionSummary(failed, FinishState.Failed, error, ActionSummary.ActionType.Install));
                var preview = new PreviewService();
                var page = new SummaryPage(summary);
                page.Initialize(preview, ServicesStandIn.RuntimeServiceClient, new ShutdownHandler());

                // A single failure among the results is enough to make the overall state Failed.
                Assert.Equal(FinishState.Failed, page.OverallFinishedState);
                // The summaries keep the order they were added in, Successful first and Failed
                // second.
                Assert.Equal(new[] { FinishState.Successful, FinishState.Failed }, page.ProductSummaries.ConvertAll(p => p.FinishState).ToArray());
                Assert.True(page.ShouldSendErrorReport);

                page.PreviewErrorReportCommand.Execute(null);

                Assert.Equal(new[] { error }, preview.Shown);
                // A preview window view model built from the same list renders a report that
                // includes the error's message text.
                Assert.Contains("The package could not be installed", new ErrorReportPreviewWindowViewModel(preview.Shown).Report);
            }
        }

        /// <summary>
        /// An empty subclass that passes the summary to the base constructor and adds no behaviour
        /// of its own.
        /// </summary>
        private sealed class SummaryPage : SummaryPageViewModelBase
        {
            public SummaryPage(InstallationSummary summary)
                : base(summary)
            {
            }
        }

        private sealed class PreviewService : IErrorReportDialogService
        {
            public IList<ProductInstallationErrorInfo> Shown { get; private set; }

            public void ShowErrorReportPreview(IList<ProductInstallationErrorInfo> errorReports)
            {
                // The list passed in is stored by reference, so the test can compare it with the
                // expected error and feed it to the preview window view model.
                this.Shown = errorReports;
            }
        }
    }
}
