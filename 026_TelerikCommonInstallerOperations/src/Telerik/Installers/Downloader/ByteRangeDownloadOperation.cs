/*
 * Runs one file download as a resource operation from the download resource pool. OnStartWork
 * first skips the download when the target file already exists and matches its expected MD5.
 * Otherwise it creates the target folder, logs the start and hands the mirror address to a block
 * downloader. The downloader's callbacks go through DownloadEventHandler.OnDownloadEvent, which
 * raises typed events that the handlers here turn into progress, metrics, restarts, completion or
 * failure. Each start replaces the cancellation source, the stopwatch and currentDownloadAddress,
 * so cancellation, timing and metrics always refer to the latest attempt.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.Operations;
using Telerik.CommonInstaller.Operations.ByteRangeDownloader;
using Telerik.CommonInstaller.Operations.Download;
using Telerik.CommonInstaller.Operations.Helpers;
using Telerik.CommonInstaller.Operations.TelerikInstallersDownloader;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.OperationFramework.Operation;
using Telerik.OperationFramework.ResourceOperation;

namespace Telerik.Installers.Downloader
{
    public class ByteRangeDownloadOperation : ResourceOperationBase
    {
        public const string SuccessStatus = "Success";
        public const string FailureStatus = "Failure";
        public const string CanceledStatus = "Canceled";
        private const string SilentRetryProgressMessageFormatString = "Downloading {0} (retry {1})";
        private readonly ByteRangeDownloadOperationStartInfo startInfo;
        private readonly IByteRangeDownloader downloader;
        private readonly DownloadEventHandler downloadEventHandler;
        private readonly IMD5HashValidator hashValidator;
        private readonly IFileSystemOperator fileSystemOperator;
        private readonly IRuntimeServiceClient downloadService;
        /// <summary>
        /// Null until StartDownloader first runs, and replaced on each restart.
        /// </summary>
        private CancellationTokenSource cancellationToken;
        /// <summary>
        /// Created only by StartDownloader. ReportEvent stops it, so ReportEvent must not run
        /// before a download has started.
        /// </summary>
        private Stopwatch downloadWatch;
        /// <summary>
        /// Never reset, so the count carries on across restarts on either address.
        /// </summary>
        private int silentRetryCount;
        /// <summary>
        /// The address of the attempt in progress. The metric payloads use it, so they name
        /// whichever mirror address failed or retried.
        /// </summary>
        private string currentDownloadAddress;

        static ByteRangeDownloadOperation()
        {
            // TaskScheduler.UnobservedTaskException is process-wide and is subscribed once, when
            // the type is first used. It marks unobserved task exceptions from any code as
            // observed, not only this operation's.
            TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                if (!e.Observed)
                    e.SetObserved();
            };
        }

        public ByteRangeDownloadOperation(ByteRangeDownloadOperationStartInfo startInfo)
            : this(
                startInfo,
                new ByteRangeDownloaderWrapper(),
                new DownloadEventHandler(startInfo.CheckShouldRetryCallback),
                new MD5HashValidator(),
                new FileSystemOperator(),
                RuntimeServiceClient.Instance)
        {
        }

        internal ByteRangeDownloadOperation(
            ByteRangeDownloadOperationStartInfo startInfo,
            IByteRangeDownloader downloader,
            DownloadEventHandler downloadEventHandler,
            IMD5HashValidator hashValidator,
            IFileSystemOperator fileSystemOperator,
            IRuntimeServiceClient downloadService)
            : base(ResourcePools.DownloadResourcePool)
        {
            // startInfo must be assigned before InitiateProgress, which reads FileSize from it.
            this.startInfo = startInfo;
            this.currentDownloadAddress = this.startInfo.MirrorInfo.Address;
            this.downloader = downloader;
            this.downloadEventHandler = downloadEventHandler;
            this.hashValidator = hashValidator;
            this.fileSystemOperator = fileSystemOperator;
            this.downloadService = downloadService;
            // Handlers are attached once here, before any download can raise events. Restarts
            // reuse the same handler instance, so they are never subscribed twice.
            this.SubscribeForDownloadEvents();
            this.InitiateProgress();
        }

        protected override void OnStartWork()
        {
            // Takes the shortcut when the existing file's hash already matches. This path never
            // calls StartDownloader or ReportEvent, so no start or finish metrics are logged and
            // downloadWatch stays null.
            bool shouldDownload = this.CheckDownloadNecessary();
            if (!shouldDownload)
            {
                long totalSize = this.startInfo.FileSize;
                var progress = new DownloadOperationProgress(
                    string.Format("Already downloaded {0}", this.startInfo.OperationResourceName),
                    100,
                    totalSize,
                    totalSize);
                this.OnProgressChanged(progress);
                this.OnCompleted();
                return;
            }

            string downlaodFileDir = Path.GetDirectoryName(this.startInfo.TargetFileName);
            if (!this.fileSystemOperator.DirectoryExists(downlaodFileDir))
            {
                this.fileSystemOperator.CreateDirectory(downlaodFileDir);
            }

            this.downloadService.LogFileDownloadStartAsync(this.startInfo.DownloadFile);

            // Secure (primary) address first. An SSL/TLS failure later switches to the unsecure
            // address.
            this.StartDownloader(this.startInfo.MirrorInfo.Address);
        }

        protected override void OnCancelWork()
        {
            // Cancelling before StartDownloader has run does nothing, because no token source
            // exists yet.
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
            this.downloadEventHandler.Completed += this.DownloadEventHandler_Completed;
            this.downloadEventHandler.Cancelled += this.DownloadEventHandler_Cancelled;
            this.downloadEventHandler.Failed += this.DownloadEventHandler_Failed;
            this.downloadEventHandler.MD5HashCheckFailed += this.DownloadEventHandler_MD5HashCheckFailed;
            this.downloadEventHandler.SslTlsErrorOccurred += this.DownloadEventHandler_SslTlsErrorOccurred;
            this.downloadEventHandler.ProgressChanged += this.DownloadEventHandler_ProgressChanged;
            this.downloadEventHandler.RestartRequired += this.DownloadEventHandler_RestartRequired;
            this.downloadEventHandler.RetryingRequired += this.DownloadEventHandler_RetryingRequired;
            this.downloadEventHandler.ProtocolViolationOccurred += this.DownloadEventHandler_ProtocolViolationOccurred;
        }

        private void DownloadEventHandler_Completed(object sender, DownloadEventArgs<DownloadFinishedEvent> finished)
        {
            // File.Create overwrites any existing target. The copy runs before hash checking, so a
            // damaged file stays on disk after a mismatch.
            using (Stream stream = finished.Event.Context.OpenDownloadedFile())
            using (FileStream fileStream = File.Create(this.startInfo.TargetFileName))
            {
                stream.CopyTo(fileStream);
            }

            string md5Hash = this.startInfo.DownloadFile.Hash;
            // Verification is skipped when no hash is supplied. For example, an empty Hash means
            // any completed download counts as success.
            if (!string.IsNullOrEmpty(md5Hash) && !this.hashValidator.CheckIsHashValid(this.startInfo.TargetFileName, md5Hash))
            {
                // The mismatch goes back through the event handler rather than failing here. The
                // return skips success reporting and completion for this attempt.
                this.downloadEventHandler.OnDownloadEvent(new DownloadMD5HashMismatchEvent
                {
                    Context = finished.Event.Context,
                    Expected = md5Hash,
                    Actual = this.hashValidator.GetMD5Hash(this.startInfo.TargetFileName),
                    Message = string.Format("The downloaded {0} is damaged: its MD5 hash does not match.", this.startInfo.OperationResourceName)
                });
                return;
            }

            // Stops the stopwatch and logs the end with status "Success", because a finished event
            // matches neither failure type.
            this.ReportEvent(finished.Event);

            long totalSize = this.startInfo.FileSize;
            var progress = new DownloadOperationProgress(string.Format("Downloaded {0}", this.startInfo.OperationResourceName), 100, totalSize, totalSize);
            this.OnProgressChanged(progress);
            this.OnCompleted();
        }

        private void DownloadEventHandler_Cancelled(object sender, DownloadEventArgs<DownloadCanceledEvent> canceled)
        {
            this.ReportEvent(canceled.Event);

            this.OnCancelled();
        }

        private void DownloadEventHandler_Failed(object sender, DownloadEventArgs<DownloadFailedEvent> failed)
        {
            this.downloadService.ReportMetricsAsync(
                "DownloadFailed",
                PayloadFactory.GetPayload(
                    this.startInfo.DownloadFile,
                    this.currentDownloadAddress,
                    failed.Event.Errors));

            this.ReportEvent(failed.Event);

            // Every error collected by the downloader is wrapped in one AggregateException inside
            // the operation exception.
            this.OnFailed(
                new ErrorDetails(
                    new DownloadOperationException(
                        "DownloadFailed", new AggregateException(failed.Event.Errors))));
        }

        private void DownloadEventHandler_MD5HashCheckFailed(object sender, DownloadEventArgs<DownloadMD5HashMismatchEvent> hashMismatch)
        {
            this.downloadService.ReportMetricsAsync(
                "MD5HashCheckFailed",
                PayloadFactory.GetPayload(
                    this.startInfo.DownloadFile,
                    this.currentDownloadAddress,
                    hashMismatch.Event.Expected,
                    hashMismatch.Event.Actual));

            this.ReportEvent(hashMismatch.Event);

            this.OnFailed(new ErrorDetails(new DownloadOperationException(hashMismatch.Event.Message)));
        }

        private void DownloadEventHandler_SslTlsErrorOccurred(object sender, DownloadEventArgs<DownloadFailedEvent> failed)
        {
            // The metric is recorded against the secure address that failed, because
            // currentDownloadAddress changes only inside RestartDownload.
            this.downloadService.ReportMetricsAsync(
                "HTTPProtocolUsed",
                PayloadFactory.GetPayload(
                    this.startInfo.DownloadFile,
                    this.currentDownloadAddress,
                    failed.Event.Errors));

            // ReportEvent is not called, so the failed secure attempt logs no finish.
            // StartDownloader then restarts the stopwatch for the new attempt.
            this.RestartDownload(this.startInfo.MirrorInfo.UnsecureAddress);
        }

        private void DownloadEventHandler_ProgressChanged(object sender, DownloadEventArgs<DownloadProgressEvent> progressEvent)
        {
            // The cast truncates, so a reported 99.9 percent shows as 99.
            int progress = (int)progressEvent.Event.Progress;
            DownloadContext context = progressEvent.Event.Context;
            var operationProgress = new DownloadOperationProgress(
                string.Format("Downloading {0}", this.startInfo.OperationResourceName),
                progress,
                context.BytesReceived,
                context.FileSize);
            this.OnProgressChanged(operationProgress);
        }

        private void DownloadEventHandler_RestartRequired(
            object sender,
            DownloadEventArgs<DownloadMD5HashMismatchEvent> e)
        {
            // Always restarts from the primary Address, even if the current attempt was using the
            // unsecure address.
            this.RestartDownload(this.startInfo.MirrorInfo.Address);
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

            // Progress falls back to 0 with 0 bytes received. On the third retry the message reads
            // "Downloading <name> (retry 3)".
            this.silentRetryCount++;
            var operationProgress = new DownloadOperationProgress(
                string.Format(
                    SilentRetryProgressMessageFormatString,
                    this.startInfo.OperationResourceName,
                    this.silentRetryCount),
                0,
                0,
                this.startInfo.FileSize);
            this.OnProgressChanged(operationProgress);
        }

        private void DownloadEventHandler_ProtocolViolationOccurred(object sender, DownloadEventArgs<DownloadProtocolViolationEvent> protocolViolation)
        {
            // Only recorded as a metric. The download continues and no operation state changes.
            this.downloadService.ReportMetricsAsync(
                "ProtocolViolation",
                PayloadFactory.GetPayload(
                   this.startInfo.DownloadFile,
                   this.currentDownloadAddress));
        }

        private void ReportEvent(DownloadEvent downloadEvent)
        {
            string status = SuccessStatus;
            // Failed and hash-mismatch events map to "Failure" and cancellations to "Canceled".
            // Anything else, such as a finished event, counts as "Success".
            if (downloadEvent is DownloadFailedEvent || downloadEvent is DownloadMD5HashMismatchEvent)
            {
                status = FailureStatus;
            }
            else if (downloadEvent is DownloadCanceledEvent)
            {
                status = CanceledStatus;
            }

            this.downloadWatch.Stop();
            // After a restart, the elapsed seconds cover only the latest attempt, because
            // StartDownloader creates a new stopwatch each time.
            int seconds = StopwatchHelper.GetTotalElapsedSeconds(this.downloadWatch);
            this.downloadService.ReportMetricsAsync(
                "DownloadFinished",
                PayloadFactory.GetPayload(
                    this.startInfo.DownloadFile,
                    status,
                    this.currentDownloadAddress,
                    seconds));
            this.downloadService.LogFileDownloadEndAsync(this.startInfo.DownloadFile, status, seconds);
        }

        private bool CheckDownloadNecessary()
        {
            string fileLocation = this.startInfo.TargetFileName;
            string md5Hash = this.startInfo.DownloadFile.Hash;
            // A missing file always needs downloading.
            if (!this.fileSystemOperator.FileExists(fileLocation))
            {
                return true;
            }

            // When no hash is supplied, an existing file cannot be verified, so it is always
            // downloaded again.
            if (string.IsNullOrEmpty(md5Hash))
            {
                return true;
            }

            // Rehashes the existing file. A mismatch means it is stale or damaged and must be
            // downloaded again.
            return !this.hashValidator.CheckIsHashValid(fileLocation, md5Hash);
        }

        private void RestartDownload(string downloadAddress)
        {
            // Resets the initial progress to zero before the new attempt, so the previous
            // attempt's values do not carry over.
            this.InitiateProgress();

            this.StartDownloader(downloadAddress);
        }

        private void InitiateProgress()
        {
            this.InitialProgress = new DownloadOperationProgress("Scheduled for download...", 0, 0, this.startInfo.FileSize);
        }

        private void StartDownloader(string downloadAddress)
        {
            this.currentDownloadAddress = downloadAddress;
            // Throws UriFormatException if the mirror address is not an absolute URI. This happens
            // before the token source and stopwatch are replaced.
            Uri uri = new Uri(downloadAddress);
            this.cancellationToken = new CancellationTokenSource();
            // 6 × 1024 × 1024 = 6,291,456 bytes requested per range block.
            long blockSize = 6 * 1024 * 1024;

            this.downloadWatch = Stopwatch.StartNew();
            // All downloader callbacks go through OnDownloadEvent, which dispatches them to the
            // subscribed handlers. The returned context is not kept, because the events carry it.
            this.downloader.Start(
                uri,
                blockSize,
                this.downloadEventHandler.OnDownloadEvent,
                out DownloadContext context,
                this.cancellationToken,
                null);
        }
    }
}
