/*
 * Extends the download operation with usage tracking. When work starts, it logs a download start
 * with the tracking service, keeps the returned id and starts a stopwatch. On finish, cancel or
 * failure it sends a DownloadFinished metric with the status, the file name, the mirror addresses
 * and the elapsed seconds. Success also logs the download end. Failure may first send a
 * DownloadFailed metric that carries the exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.Operations.Download;
using Telerik.CommonInstaller.Operations.Helpers;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Operations.MeasuredOperations
{
    internal class MeasuredDownloadOperation : DownloadOperation
    {
        private readonly ProductVersionServiceWrapper trackingService;
        private readonly MeasuredDownloadOperationStartInfo startInfo;
        private readonly IFileSystemOperator fileOperator;
        /// <summary>
        /// Null until OnStartWork runs; while it is null, TryReportDownloadFinished sends nothing.
        /// </summary>
        private Stopwatch downloadWatch;
        /// <summary>
        /// Id returned by the start log call. End logging and the failure metric are sent only when
        /// it has a value.
        /// </summary>
        private int? downloadId;

        public MeasuredDownloadOperation(MeasuredDownloadOperationStartInfo startInfo)
            : this(startInfo, ProductVersionServiceWrapper.Instance, new FileSystemOperator(), new RetryingDownloadClientFactory())
        {
        }

        protected MeasuredDownloadOperation(MeasuredDownloadOperationStartInfo startInfo, 
            ProductVersionServiceWrapper trackingService,
            IFileSystemOperator fileOperator, 
            IRetryingDownloadClientFactory downloadClientFactory)
            : base(startInfo, fileOperator, downloadClientFactory)
        {
            this.trackingService = trackingService;
            this.fileOperator = fileOperator;
            this.startInfo = startInfo;
        }

        protected override void OnFinishWork()
        {
            base.OnFinishWork();
            // The finish metric is sent after the base class finishes its work and before the end
            // of the download is logged.
            TryReportDownloadFinished(MeasuredInstallationStatus.Success.ToString());

            if (downloadId.HasValue && this.downloadId.HasValue)
            {
                // The last argument is true only when the mirror in use is an Amazon mirror; any
                // other mirror type reports false.
                this.trackingService.LogFileDownloadEnd(this.downloadId.Value, this.startInfo.FileId, this.CurrentMirrorInfo.ClientId, this.CurrentMirrorInfo is AmazonMirrorInfo);
            }
        }

        protected override void OnStartWork()
        {
            base.OnStartWork();
            // The stopwatch starts after the start log call returns, so the elapsed time leaves
            // that call out.
            this.downloadId = this.trackingService.LogFileDownloadStart(startInfo.FileId, this.CurrentMirrorInfo.ClientId, this.CurrentMirrorInfo is AmazonMirrorInfo);
            this.downloadWatch = Stopwatch.StartNew();
        }

        protected override void OnCancel()
        {
            base.OnCancel();
            TryReportDownloadFinished(MeasuredInstallationStatus.Canceled.ToString());
        }

        protected override void OnFail(ErrorDetails errorDetails)
        {
            // No start id means the start was never logged, so no DownloadFailed metric is sent
            // for this download.
            if (downloadId.HasValue && this.downloadId.HasValue)
            {
                this.trackingService.ReportMetricsAsync("DownloadFailed", PayloadFactory.GetPayload(errorDetails.Exception, GetFileArtifact()));
            }

            TryReportDownloadFinished(MeasuredInstallationStatus.Failure.ToString());
        }

        /// <summary>
        /// Needs at least one mirror, because index 0 is read without a check. With two or more
        /// mirrors, only the first two addresses are reported, as Url and Url2.
        /// </summary>
        private IDictionary<string, object> GetFileArtifact()
        {
            var result = new Dictionary<string, object>
            {
                { "Name", fileOperator.GetFileName(this.startInfo.TargetFileName) },
                { "Url", this.startInfo.MirrorInfos[0].Address }
            };

            if (this.startInfo.MirrorInfos.Count > 1)
            {
                result.Add("Url2", this.startInfo.MirrorInfos[1].Address);
            }

            return result;
        }

        private void TryReportDownloadFinished(string status)
        {
            // If the operation is canceled or fails before OnStartWork, there is no stopwatch and
            // no finish metric is sent.
            if (this.downloadWatch != null)
            {
                this.downloadWatch.Stop();
                var downloadElapsedSeconds = this.downloadWatch.GetTotalElapsedSeconds();
                this.trackingService.ReportMetricsAsync("DownloadFinished", PayloadFactory.GetPayload(status, GetFileArtifact(), downloadElapsedSeconds));
            }
        }
    }
}
