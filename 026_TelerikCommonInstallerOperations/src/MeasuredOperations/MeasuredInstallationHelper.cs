/*
 * Reports telemetry for one installation through the shared RuntimeServiceClient. MarkStart must
 * come first: it logs the start for the source's file and starts a stopwatch, and until then
 * MarkEnd and MarkFailure do nothing. MarkEnd stops the watch, reports an InstallationFinished
 * metric, may create a license, and logs the end with the elapsed seconds. MarkFailure classifies
 * the error's log file and reports InstallationFailed with the time elapsed so far.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.ErrorLogAnalysis;
using Telerik.CommonInstaller.Operations.Helpers;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Operations.MeasuredOperations
{
    public class MeasuredInstallationHelper : IMeasureInstallation
    {
        private readonly RuntimeServiceClient trackingService;
        private readonly InstallationLogAnalyzer installationLogAnalyzer;
        private readonly TelerikWebsiteDownloadSourceKind downloadSource;
        private readonly bool isNewInstallation;
        private bool isMarkStartCalled;
        private Stopwatch installationWatch;

        public MeasuredInstallationHelper(TelerikWebsiteDownloadSourceKind downloadSource, bool isNewInstallation)
        {
            this.trackingService = RuntimeServiceClient.Instance;
            // Error categories are read from the configuration service once, at construction.
            this.installationLogAnalyzer = new InstallationLogAnalyzer(ConfigurationInfoService.Instance.ErrorClassifier.ErrorCategories);
            this.downloadSource = downloadSource;
            this.isNewInstallation = isNewInstallation;
        }

        public void MarkStart()
        {
            this.trackingService.LogInstallationStartAsync(this.downloadSource.File);
            this.installationWatch = Stopwatch.StartNew();
            this.isMarkStartCalled = true;
        }

        public void MarkEnd(MeasuredInstallationStatus status)
        {
            if (isMarkStartCalled)
            {
                installationWatch.Stop();
                var installationElapsedSeconds = installationWatch.GetTotalElapsedSeconds();
                // The metric and the end log use the same truncated seconds value.
                var installationPayload = PayloadFactory.GetInstallationPayload(GetFileArtifact(), this.isNewInstallation, status.ToString(), installationElapsedSeconds, true);
                this.trackingService.ReportMetricsAsync("InstallationFinished", installationPayload);

                JObject licensePayload = null;
                // A license is requested only for a new installation that passes
                // ShouldCreateLicense. Otherwise a null payload goes to the end log.
                if (ShouldCreateLicense(status) && this.isNewInstallation)
                {
                    // The returned payload is passed straight to LogInstallationEndAsync.
                    licensePayload = this.trackingService.CreateLicense(this.downloadSource.File);
                }

                this.trackingService.LogInstallationEndAsync(this.downloadSource.File, licensePayload, status.ToString(), installationElapsedSeconds);
            }
        }

        public void MarkFailure(ErrorDetails errorDetails)
        {
            if (isMarkStartCalled)
            {
                var errorCategoryName = this.installationLogAnalyzer.GetErrorCategoryNameFromFile(errorDetails.LogFilePath);
                // The watch is not stopped here, so a later MarkEnd still measures the whole time
                // from MarkStart.
                var installationElapsedSeconds = this.installationWatch.GetTotalElapsedSeconds();
                var installationFailedPayload = PayloadFactory.GetInstallationFailedPayload(GetFileArtifact(), this.isNewInstallation, installationElapsedSeconds, errorCategoryName);

                this.trackingService.ReportMetricsAsync("InstallationFailed", installationFailedPayload);
            }
        }

        private bool ShouldCreateLicense(MeasuredInstallationStatus installationStatus)
        {
            // A source whose product code is "CP", in any case, never gets a license.
            if ("CP".Equals(this.downloadSource.ProductCode, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            // Only trial and subscription licenses qualify, and then only when the status is
            // Success.
            if (this.downloadSource.LicenseType != LicenseType.Trial && this.downloadSource.LicenseType != LicenseType.Subscription)
            {
                return false;
            }

            if (installationStatus != MeasuredInstallationStatus.Success)
            {
                return false;
            }

            return true;
        }

        private IDictionary<string, object> GetFileArtifact()
        {
            // Identifies the file by id, download option id and name. Both ids are formatted with
            // "n".
            return new Dictionary<string, object>
            {
                { "Id", this.downloadSource.File.FileId.ToString("n") },
                { "DownloadOptionId", this.downloadSource.File.DownloadOptionId.ToString("n") },
                { "Name", this.downloadSource.File.Name }
            };
        }
    }
}
