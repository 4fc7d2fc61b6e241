/*
 * Runs one file download as a pooled resource operation. If the target file already exists it
 * completes at once; otherwise it creates the target directory, logs the start and starts a
 * chunked byte-range download from the mirror address. The downloader reports through
 * DownloadEventHandler.OnDownloadEvent, which raises typed events. The handlers here turn those
 * events into progress, metrics, the copy of the result into the target file, and completion,
 * failure or cancellation. The first SSL/TLS failure restarts the download from the mirror's
 * unsecure address. Each start replaces the shared address, cancellation source and stopwatch,
 * which the metrics and OnCancelWork then read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Exceptions;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.Operations.Download;
using Telerik.CommonInstaller.Operations.Helpers;
using Telerik.CommonInstaller.Operations.TelerikInstallersDownloader;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Operations.ByteRangeDownloader
{
    public class ByteRangeDownloadOperation : Telerik.OperationFramework.ResourceOperation.ResourceOperationBase
    {
        /// <summary>
        /// Status strings sent with the finished-download metric and the end log; ReportEvent picks
        /// one from the event's type.
        /// </summary>
        public const string SuccessStatus = "Success";
        public const string FailureStatus = "Failure";
        public const string CanceledStatus = "Canceled";

        private readonly ByteRangeDownloadOperationStartInfo startInfo;
        private readonly IByteRangeDownloader downloader;
        private readonly DownloadEventHandler downloadEventHandler;
        private readonly IFileSystemOperator fileSystemOperator;
        private readonly IRuntimeServiceClient downloadService;
        /// <summary>
        /// A new source is made on every start or restart, so OnCancelWork cancels only the current
        /// attempt; it is null until the first start.
        /// </summary>
        private CancellationTokenSource cancellationToken;
        /// <summary>
        /// Started for each attempt and stopped in ReportEvent; its elapsed seconds go to the
        /// finish metric and the end log.
        /// </summary>
        private Stopwatch downloadWatch;
        /// <summary>
        /// Counts retries over the whole operation, across restarts, since nothing resets it.
        /// </summary>
        private int silentRetryCount;
        /// <summary>
        /// Address of the attempt in progress; after the SSL/TLS fallback it holds the unsecure
        /// address, so every metric names the address actually used.
        /// </summary>
        private string currentDownloadAddress;

        private const string SilentRetryProgressMessageFormatString = "Downloading {0} (retry {1})";

        /// <summary>
        /// The handler attaches to the process-wide TaskScheduler event once, on first use of the
        /// type, and so marks unobserved exceptions of every task as observed, not only those of
        /// downloads.
        /// </summary>
        static ByteRangeDownloadOperation()
        {
            // suppress unobserved task exception warning messages
            TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                if (!e.Observed)
                    e.SetObserved();
            };
        }

        /// <summary>
        /// Builds the default collaborators; the event handler receives the start info's retry
        /// callback, which decides what an MD5 mismatch leads to.
        /// </summary>
        public ByteRangeDownloadOperation(ByteRangeDownloadOperationStartInfo startInfo)
            : this(startInfo,
            new ByteRangeDownloaderWrapper(),
            new DownloadEventHandler(startInfo.CheckShouldRetryCallback),
            new FileSystemOperator(),
            RuntimeServiceClient.Instance)
        {
        }

        internal ByteRangeDownloadOperation(
            ByteRangeDownloadOperationStartInfo startInfo,
            IByteRangeDownloader downloader,
            DownloadEventHandler downloadEventHandler,
            IFileSystemOperator fileSystemOperator,
            IRuntimeServiceClient downloadService)
            : base(ResourcePools.DownloadResourcePool)
        {
            this.startInfo = startInfo;
            this.currentDownloadAddress = startInfo.MirrorInfo.Address;
            this.downloader = downloader;
            this.downloadEventHandler = downloadEventHandler;
            this.fileSystemOperator = fileSystemOperator;
            this.downloadService = downloadService;

            // Events are wired here, before OnStartWork can start the downloader; the initial
            // progress shows 0 of FileSize bytes.
            this.SubscribeForDownloadEvents();
            this.InitiateProgress();
        }

        protected override void OnStartWork()
        {
            // Only existence is checked, so a file of any size or content at the target ends the
            // operation as completed at 100%.
            if (!this.CheckDownloadNecessary())
            {
                long fileSize = this.startInfo.FileSize;
                this.OnProgressChanged(new DownloadOperationProgress($"Already downloaded {this.startInfo.OperationResourceName}", 100, fileSize, fileSize));
                this.OnCompleted();
                return;
            }

            // The directory must exist before the completed handler creates the target file in it.
            var targetFileDirectory = Path.GetDirectoryName(this.startInfo.TargetFileName);
            if (!this.fileSystemOperator.DirectoryExists(targetFileDirectory))
            {
                this.fileSystemOperator.CreateDirectory(targetFileDirectory);
            }

            // The result of this call is not awaited, so the download starts without waiting for
            // the log.
            this.downloadService.LogFileDownloadStartAsync(this.startInfo.DownloadFile);

            this.StartDownloader(this.startInfo.MirrorInfo.Address);
        }

        protected override void OnCancelWork()
        {
            // Null only before the first start; the downloader holds the same source, so
            // cancelling it reaches the running attempt.
            if (this.cancellationToken != null)
            {
                this.cancellationToken.Cancel();
            }
        }

        protected override void OnWorkScheduled()
        {

        }

        protected override void OnFinishWork()
        {
            
        }

        private void SubscribeForDownloadEvents()
        {
            this.downloadEventHandler.Completed += DownloadEventHandler_Completed;
            this.downloadEventHandler.Cancelled += DownloadEventHandler_Cancelled;
            this.downloadEventHandler.Failed += DownloadEventHandler_Failed;
            this.downloadEventHandler.SslTlsErrorOccurred += DownloadEventHandler_SslTlsErrorOccurred;
            this.downloadEventHandler.ProgressChanged += DownloadEventHandler_ProgressChanged;
            this.downloadEventHandler.RetryingRequired += DownloadEventHandler_RetryingRequired;
            this.downloadEventHandler.ProtocolViolationOccurred += DownloadEventHandler_ProtocolViolationOccurred;
        }

        /// <summary>
        /// Reports the finish record first, then copies the downloaded content from the context
        /// into TargetFileName; File.Create overwrites any file already there. Final progress uses
        /// startInfo.FileSize for both byte counts.
        /// </summary>
        private void DownloadEventHandler_Completed(object sender, DownloadEventArgs<DownloadFinishedEvent> finished)
        {
            this.ReportEvent(finished.Event);

            using (var sourceStream = finished.Event.Context.OpenDownloadedFile())
            {
                using (var destStream = File.Create(this.startInfo.TargetFileName))
                {
                    sourceStream.CopyTo(destStream);
                }
            }

            long fileSize = this.startInfo.FileSize;
            this.OnProgressChanged(new DownloadOperationProgress($"Downloaded {this.startInfo.OperationResourceName}", 100, fileSize, fileSize));
            this.OnCompleted();
        }

        private void DownloadEventHandler_Cancelled(object sender, DownloadEventArgs<DownloadCanceledEvent> canceled)
        {
            this.ReportEvent(canceled.Event);

            this.OnCancelled();
        }

        /// <summary>
        /// Sends the errors as a metric, then the finish record with Failure, then fails the
        /// operation with all errors wrapped in one AggregateException.
        /// </summary>
        private void DownloadEventHandler_Failed(object sender, DownloadEventArgs<DownloadFailedEvent> failed)
        {
            this.downloadService.ReportMetricsAsync("DownloadFailed", PayloadFactory.GetPayload(this.startInfo.DownloadFile, this.currentDownloadAddress, failed.Event.Errors));

            this.ReportEvent(failed.Event);

            this.OnFailed(new ErrorDetails(new Download.DownloadOperationException("DownloadFailed", new AggregateException(failed.Event.Errors))));
        }

        /// <summary>
        /// Raised only for the first SSL/TLS failure. It restarts the whole download from the
        /// unsecure address without calling ReportEvent, so the old stopwatch is just replaced; a
        /// later SSL/TLS failure arrives as Failed.
        /// </summary>
        private void DownloadEventHandler_SslTlsErrorOccurred(object sender, DownloadEventArgs<DownloadFailedEvent> failed)
        {
            this.downloadService.ReportMetricsAsync("HTTPProtocolUsed", PayloadFactory.GetPayload(this.startInfo.DownloadFile, this.currentDownloadAddress, failed.Event.Errors));

            this.RestartDownload(this.startInfo.MirrorInfo.UnsecureAddress);
        }

        /// <summary>
        /// Percentage and byte counts come from the downloader's context, while start and finish
        /// reports use startInfo.FileSize.
        /// </summary>
        private void DownloadEventHandler_ProgressChanged(object sender, DownloadEventArgs<DownloadProgressEvent> progressEvent)
        {
            var progress = new DownloadOperationProgress(
                $"Downloading {this.startInfo.OperationResourceName}",
                (int)progressEvent.Event.Progress,
                progressEvent.Event.Context.BytesReceived,
                progressEvent.Event.Context.FileSize);

            this.OnProgressChanged(progress);
        }

        private void DownloadEventHandler_RetryingRequired(object sender, DownloadEventArgs<DownloadRetryingEvent> retrying)
        {
            var payload = PayloadFactory.GetPayload(
                this.startInfo.DownloadFile,
                this.currentDownloadAddress,
                retrying.Event.RetryingArguments.CurrentRetryCount,
                retrying.Event.RetryingArguments.Delay,
                retrying.Event.RetryingArguments.LastException);

            this.downloadService.ReportMetricsAsync("DownloadRetrying", payload);

            // Example: the third retry event shows "Downloading name (retry 3)" with progress set
            // back to 0 bytes.
            this.silentRetryCount++;

            var progress = new DownloadOperationProgress(
                string.Format(SilentRetryProgressMessageFormatString, this.startInfo.OperationResourceName, this.silentRetryCount),
                0,
                0,
                this.startInfo.FileSize);

            this.OnProgressChanged(progress);
        }

        /// <summary>
        /// Only a metric is sent; the operation's state is not changed.
        /// </summary>
        private void DownloadEventHandler_ProtocolViolationOccurred(object sender, DownloadEventArgs<DownloadProtocolViolationEvent> protocolViolation)
        {
            this.downloadService.ReportMetricsAsync("ProtocolViolation", PayloadFactory.GetPayload(this.startInfo.DownloadFile, this.currentDownloadAddress));
        }
        
        /// <summary>
        /// Failure for a failed event, Canceled for a canceled one, Success for anything else such
        /// as the finished event. It stops the stopwatch made by StartDownloader, so it must not
        /// run before a start.
        /// </summary>
        private void ReportEvent(DownloadEvent downloadEvent)
        {
            var downloadStatus = SuccessStatus;
            if (downloadEvent is DownloadFailedEvent)
            {
                downloadStatus = FailureStatus;
            }
            else if (downloadEvent is DownloadCanceledEvent)
            {
                downloadStatus = CanceledStatus;
            }

            this.downloadWatch.Stop();

            var elapsedSeconds = this.downloadWatch.GetTotalElapsedSeconds();

            this.downloadService.ReportMetricsAsync("DownloadFinished", 
                PayloadFactory.GetPayload(this.startInfo.DownloadFile, 
                    downloadStatus, 
                    this.currentDownloadAddress, 
                    elapsedSeconds));

            this.downloadService.LogFileDownloadEndAsync(this.startInfo.DownloadFile, downloadStatus, elapsedSeconds);
        }

        private bool CheckDownloadNecessary()
        {
            var targetFileName = this.startInfo.TargetFileName;
            return !this.fileSystemOperator.FileExists(targetFileName);
        }

        /// <summary>
        /// Resets the shown progress and begins a new attempt with a new token source and
        /// stopwatch.
        /// </summary>
        private void RestartDownload(string downloadAddress)
        {
            this.InitiateProgress();
            this.StartDownloader(downloadAddress);
        }

        private void InitiateProgress()
        {
            this.InitialProgress = new DownloadOperationProgress("Scheduled for download...", 0, 0, startInfo.FileSize);
        }

        /// <summary>
        /// The address is stored first so metrics from this attempt name it; new Uri throws for a
        /// string that is not a valid absolute URI.
        /// </summary>
        private void StartDownloader(string downloadAddress)
        {
            this.currentDownloadAddress = downloadAddress;
            var target = new Uri(downloadAddress);
            this.cancellationToken = new CancellationTokenSource();
            // 6 × 1024 × 1024 bytes, the size passed for each byte range.
            const long downloadChunkSize = 6291456; // 6 MB

            this.downloadWatch = Stopwatch.StartNew();

            DownloadContext downloadContext;
            // The returned task and the out context are not used here; results reach this class
            // only through OnDownloadEvent.
            this.downloader.Start(target, downloadChunkSize,
                        this.downloadEventHandler.OnDownloadEvent,
                        out downloadContext,
                        this.cancellationToken);
        }
    }

}
