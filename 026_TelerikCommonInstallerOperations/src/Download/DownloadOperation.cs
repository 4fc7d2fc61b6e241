/*
 * Runs one file download in the download resource pool. OnStartWork makes sure the target folder
 * exists and starts on the first usable mirror. StartDownload builds a fresh retrying client for
 * each mirror and listens for its progress and completion. On completion, a cancel ends the
 * operation and a clean download that passes the optional SHA1 check completes it. Anything else
 * marks the mirror bad and moves to the next usable one, until none remain. The bad flags are
 * stored on the mirror objects from the start info, not in the operation.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using Telerik.CommonInstaller.Operations.Helpers;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.OperationFramework.Operation;
using Telerik.OperationFramework.ResourceOperation;

namespace Telerik.CommonInstaller.Operations.Download
{
    /// <summary>
    /// Downloads a file from the first mirror that has not failed yet. A mirror whose download fails
    /// or whose file does not match its SHA1 is marked bad and the next one is tried; the operation
    /// fails when none is left.
    /// </summary>
    public class DownloadOperation : ResourceOperationBase
    {
        private readonly DownloadOperationStartInfo startInfo;
        private readonly IFileSystemOperator fileSystemOperator;
        private readonly IRetryingDownloadClientFactory downloadClientFactory;
        /// <summary>
        /// Replaced for each mirror tried, and OnCancelWork cancels whichever client is current. It
        /// stays null until StartDownload first runs.
        /// </summary>
        private IRetryingDownloadClient downloadClient;

        public DownloadOperation(DownloadOperationStartInfo startInfo)
            : this(startInfo, new FileSystemOperator(), new RetryingDownloadClientFactory())
        {
        }

        /// <summary>
        /// Lets another file-system operator and client factory be supplied. The expected size for
        /// the initial progress comes from the start info.
        /// </summary>
        protected DownloadOperation(DownloadOperationStartInfo startInfo, IFileSystemOperator fileSystemOperator, IRetryingDownloadClientFactory downloadClientFactory)
            : base(ResourcePools.DownloadResourcePool)
        {
            this.startInfo = startInfo;
            this.fileSystemOperator = fileSystemOperator;
            this.downloadClientFactory = downloadClientFactory;
            this.InitialProgress = new DownloadOperationProgress("Scheduled for download...", 0, 0, startInfo.FileSize);
        }

        /// <summary>
        /// The mirror the current client downloads from. The completion handler reads its SHA1 and
        /// marks it bad on failure.
        /// </summary>
        protected IDownloadMirrorInfo CurrentMirrorInfo { get; private set; }

        protected override void OnWorkScheduled()
        {
        }

        protected override void OnStartWork()
        {
            string targetDirectory = Path.GetDirectoryName(this.startInfo.TargetFileName);
            if (!this.fileSystemOperator.DirectoryExists(targetDirectory))
            {
                this.fileSystemOperator.CreateDirectory(targetDirectory);
            }

            // When every mirror already reports a bad connection, the first one is used anyway, so
            // MirrorInfos must hold at least one entry.
            this.StartDownload(this.startInfo.MirrorInfos.FirstOrDefault(m => !m.GetHasBadConnection()) ?? this.startInfo.MirrorInfos[0]);
        }

        protected override void OnCancelWork()
        {
            this.downloadClient.CancelDownloadAsync();
        }

        protected override void OnFinishWork()
        {
        }

        private void StartDownload(IDownloadMirrorInfo mirrorInfo)
        {
            this.CurrentMirrorInfo = mirrorInfo;
            this.downloadClient = this.downloadClientFactory.Create(mirrorInfo, this.startInfo.TargetFileName, this.startInfo.FileSize, this.startInfo.CheckShouldRetryCallback);
            this.downloadClient.DownloadProgressChanged += this.DownloadClient_DownloadProgressChanged;
            this.downloadClient.DownloadFileCompleted += this.DownloadClient_DownloadFileCompleted;
            this.downloadClient.StartDownloadAsync();
        }

        private void DownloadClient_DownloadProgressChanged(object sender, DownloadProgressEventArgs e)
        {
            long fileSize = this.startInfo.FileSize;
            // Bytes done are estimated from the percent. For example, a 2,000,000-byte file at 25
            // percent reports 500,000 bytes.
            this.OnProgressChanged(new DownloadOperationProgress(
                string.Format("Downloading {0}", this.startInfo.OperationResourceName), e.DownloadProgress, fileSize * e.DownloadProgress / 100, fileSize));
        }

        private void DownloadClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Disposed before any branch. A retry on another mirror gets a new client from
            // StartDownload.
            this.downloadClient.Dispose();
            if (e.Cancelled)
            {
                this.OnCancelled();
                return;
            }

            string sha1 = this.CurrentMirrorInfo.Sha1;
            // A null or empty SHA1 skips verification, so any error-free download counts as
            // success.
            if (e.Error == null && (string.IsNullOrEmpty(sha1) || Sha1Helper.CheckSHA1Hash(this.startInfo.TargetFileName, sha1)))
            {
                long fileSize = this.startInfo.FileSize;
                this.OnProgressChanged(new DownloadOperationProgress(string.Format("Downloaded {0}", this.startInfo.OperationResourceName), 100, fileSize, fileSize));
                this.OnCompleted();
                return;
            }

            // The mirror is marked before the search so it cannot be picked again. With mirrors A,
            // B and C, if A fails then B is tried next.
            this.CurrentMirrorInfo.SetHasBadConnection();
            IDownloadMirrorInfo nextMirrorInfo = this.startInfo.MirrorInfos.FirstOrDefault(m => !m.GetHasBadConnection());
            if (nextMirrorInfo != null)
            {
                this.StartDownload(nextMirrorInfo);
                return;
            }

            // Only the last mirror's error is kept as the inner exception.
            this.OnFailed(new ErrorDetails(new DownloadOperationException(
                string.Format("Downloading {0} failed.", this.startInfo.OperationResourceName), e.Error)));
        }
    }
}
