using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.MsiWrappers.WindowsInstaller;
using Telerik.CommonInstaller.Tests.P025;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;
using Release = Telerik.CommonInstaller.Tests.P018.Catalogue.Release;

namespace Telerik.CommonInstaller.Tests.P018
{
    // The chosen actions run by InstallationService as the installation progress page starts them: each package
    // downloaded from the stand-in into the download folder of the user's settings and installed through the msi.dll
    // stand-in, with progress and a summary; a licence only for a trial; a cancelled run; a failed installation
    // with its log classified and its report sent.
    [Collection(ServicesStandIn.Collection)]
    public sealed class InstallationTests : IDisposable
    {
        private readonly WindowsInstallerStandIn windowsInstaller = new WindowsInstallerStandIn();

        public InstallationTests()
        {
            // A folder with a new GUID in its name keeps downloads and installs of one test apart
            // from those of any other.
            string folder = Path.Combine(Path.GetTempPath(), "P018-" + Guid.NewGuid().ToString("N"));
            // The saved settings decide InstallationHelper's download folder, which a later
            // assertion looks into for the downloaded file.
            new SettingsRepository().Save(new UserSettings
            {
                DownloadLocation = Path.Combine(folder, "Downloads"),
                InstallLocation = Path.Combine(folder, "Progress"),
                KeepPreviousParallelVersions = true,
                ProxySettings = { UseInternetExplorerSettings = true }
            });
        }

        public void Dispose()
        {
            this.windowsInstaller.Dispose();
        }

        /// <summary>
        /// onProgress is called on every progress change, so a test can act mid-run; the cancel
        /// test uses it to cancel.
        /// </summary>
        private static InstallationService Run(IEnumerable<ProductAction> chosen, Action<InstallationService> onProgress = null)
        {
            var service = new InstallationService();
            var finished = new ManualResetEventSlim();
            // Both handlers are attached before StartActions so that a run finishing quickly still
            // sets the event.
            service.InstallationFinished += (s, e) => finished.Set();
            service.ProgressTracker.InstallationProgressChanged += (s, e) => onProgress?.Invoke(service);
            // Each chosen action must be a ProductInstallActionBase, or Cast throws
            // InvalidCastException while the list is built.
            service.StartActions(chosen.Cast<ProductInstallActionBase>().Select(a => a.Action).ToList());
            // A run that has not finished within 60 seconds fails the test rather than hanging it.
            Assert.True(finished.Wait(TimeSpan.FromSeconds(60)));
            InstallationStateCache.RefreshCache();
            return service;
        }

        private static bool IsInstalled(Release release)
        {
            return new WindowsInstaller().GetProduct(release.MsiProductCode).IsInstalled;
        }

        [Fact]
        public void ProductsAreDownloadedAndInstalledRepairedUpdatedAndUninstalledWithProgress()
        {
            var grid2 = new Release("GRID", "2.0.0", "Free", new DateTime(2024, 6, 1));
            var grid1 = new Release("GRID", "1.0.0", "Free", new DateTime(2024, 1, 1), upgradeCode: grid2.UpgradeCode);
            var charts = new Release("CHARTS", "5.0.0", "Trial", new DateTime(2024, 5, 1));
            Catalogue.Write(new string[0], grid2, grid1, charts);
            var items = Catalogue.ControlPanelItems().ToDictionary(i => i.Code);

            // GRID 1.0.0 is picked from all of GRID's versions through its single action, next to
            // CHARTS's last action, so two products are installed in one run.
            var installation = Run(new[] { items["GRID"].AllVersionsCollection.Single(v => v.Version == "1.0.0").Actions.Single(), items["CHARTS"].Actions.Last() });

            Assert.Equal(FinishState.Successful, installation.InstallationSummary.GetOverallFinishState());
            Assert.True(IsInstalled(grid1) && IsInstalled(charts));
            Assert.Equal(100, installation.ProgressTracker.DownloadProgress);
            Assert.Equal(100, installation.ProgressTracker.InstallationProgress);
            Assert.Equal(2, installation.ProgressTracker.CompletedInstallOperationsCount);
            Assert.True(File.Exists(Path.Combine(InstallationHelper.Instance.DownloadDir, grid1.FileName)));
            Assert.True(Catalogue.Eventually(() => ServicesStandIn.Received("events").Count(e => (string)e["Type"] == "InstallationEnd" &&
                ((string)e["Data"]["ArtifactId"] == grid1.FileId.ToString() || (string)e["Data"]["ArtifactId"] == charts.FileId.ToString())) == 2));
            // Only the trial CHARTS release is expected to produce a licence request; the free
            // GRID release is expected to produce none.
            Assert.Equal(new[] { charts.FileId }, ServicesStandIn.Received("licenses").Select(l => (Guid)l["File"]["FileId"]).Where(id => id == grid1.FileId || id == charts.FileId).Distinct());

            // Refreshing GRID's state after the install makes it offer repair and update for the
            // installed 1.0.0.
            items["GRID"].RefreshState();
            Run(items["GRID"].Actions.OfType<ProductRepairAction>());
            Assert.True(IsInstalled(grid1));

            // The actions from the earlier refresh still hold the update; it is expected to
            // install 2.0.0.
            Run(items["GRID"].Actions.OfType<ProductUpdateAction>());
            Assert.True(IsInstalled(grid2));

            // Refreshed again so that uninstall-all covers what is installed after the update, and
            // neither version is expected to remain.
            items["GRID"].RefreshState();
            Assert.Equal(FinishState.Successful, Run(items["GRID"].Actions.OfType<ProductUninstallAllAction>()).InstallationSummary.GetOverallFinishState());
            Assert.False(IsInstalled(grid1) || IsInstalled(grid2));
        }

        [Fact]
        public void AModifyInstallsTheChosenFeaturesAndRemovesTheOthers()
        {
            var release = new Release("REPORTS", "1.0.0", "Free", new DateTime(2024, 1, 1), inputFields: Configured.Fields);
            Catalogue.Write(new string[0], release);
            var product = Configured.Product(release);
            // The install location field needs a path, so an absolute temporary path is given.
            product.InstallFields.OfType<InstallLocationField>().Single().InstallLocation = Path.Combine(Path.GetTempPath(), "Progress");
            var features = product.InstallFields.OfType<FeatureSetField>().Single().FeatureSet.FeaturesAsFlatList.ToDictionary(f => f.Id);

            Run(new[] { new ProductInstallAction(product) });

            // Docs is configured with ShouldPreselect false, so the first install is expected to
            // put in only Core.
            Assert.True(features["Core"].IsInstalled);
            Assert.False(features["Docs"].IsInstalled);

            // Swapping the selection and running a modify is expected to add Docs and remove Core.
            // The product still counts as FullyInstalled after that.
            features["Docs"].IsSelected = true;
            features["Core"].IsSelected = false;
            Run(new[] { new ProductModifyAction(product) });

            Assert.False(features["Core"].IsInstalled);
            Assert.True(features["Docs"].IsInstalled);
            Assert.Equal(ProductInstallationState.FullyInstalled, product.ProductInstallationState);
        }

        [Fact]
        public void ACancelledRunInstallsNothingAndAFailedInstallationIsClassifiedAndItsReportSent()
        {
            var grid = new Release("GRID", "1.0.0", "Free", new DateTime(2024, 1, 1));
            // Broken() gives a release whose installation is expected to fail with exit code 1603,
            // classified as FatalError.
            var broken = new Release("CHARTS", "5.0.0", "Free", new DateTime(2024, 5, 1)).Broken();
            Catalogue.Write(new string[0], grid, broken);
            var items = Catalogue.ControlPanelItems().ToDictionary(i => i.Code);

            // Cancelling on the first progress report is expected to end the run as Cancelled,
            // with GRID not installed.
            var cancelled = Run(items["GRID"].Actions, service => service.CancelAllActions());

            Assert.Equal(FinishState.Cancelled, cancelled.InstallationSummary.GetOverallFinishState());
            Assert.False(IsInstalled(grid));

            ActionSummary failed = Run(items["CHARTS"].Actions).InstallationSummary.ActionSummaries.Single();

            Assert.Equal(FinishState.Failed, failed.FinishState);
            var error = Assert.IsType<ProductInstallationLogErrorInfo>(failed.ErrorInfo);
            Assert.Equal("FatalError", error.ErrorCategory);
            Assert.Equal("The package could not be installed.", error.ErrorOverview);
            Assert.Equal("Download the installer again.", error.Solution);

            // Sent as the error summary dialog sends it.
            ServicesStandIn.RuntimeServiceClient.ReportErrorAsync(error.ErrorType, PayloadFactory.GetInstallationLogPayload(error.GetReport(), error.ErrorCategory));
            Assert.True(Catalogue.Eventually(() => ServicesStandIn.Received("errors").Any(e => (string)e["Type"] == "InstallationFailure" &&
                e["Data"].ToString().Contains("exit code 1603") && e["Data"].ToString().Contains("FatalError"))));
        }
    }
}
