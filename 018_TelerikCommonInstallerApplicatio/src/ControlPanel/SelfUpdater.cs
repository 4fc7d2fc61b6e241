/*
 * Checks whether a newer control panel installer is published, downloads it in the background and
 * hands it to msiexec. CheckForUpdate compares the running application version with the latest
 * published version. StartUpdateAsync runs StartDownload on a thread-pool thread, which resolves
 * the download address and starts a ByteRangeDownloader. Download events come back through
 * OnDownloadEvent: progress goes to DownloadProgressChanged, and completion copies the file into
 * this instance's GUID-named temp folder, launches msiexec and raises UpdateStarted. The first
 * SSL/TLS failure restarts the download from the unsecure address, and because the cancellation
 * source is replaced on each attempt, CancelDownload acts on the latest one.
 */
namespace Telerik.CommonInstaller.Application.ControlPanel
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Threading;
    using Telerik.CommonInstaller.Application.DataModel;
    using Telerik.CommonInstaller.Application.Helpers;
    using Telerik.CommonInstaller.Application.Services;
    using Telerik.CommonInstaller.DataAccess;
    using Telerik.CommonInstaller.DataAccess.Exceptions;
    using Telerik.CommonInstaller.DataAccess.Helpers;
    using Telerik.CommonInstaller.DataModels;
    using Telerik.CommonInstaller.Operations.TelerikInstallersDownloader;
    
    public class SelfUpdater
    {
        private const string MsiExecFileName = "msiexec";
        private const string ControlPanelInstallerFileName = "Contoso.CommonInstaller.ControlPanel.msi";
        /// <summary>
        /// {0} is the downloaded installer path and {1} the log file path; /l with the i, m, e and
        /// v options makes msiexec write a verbose log to {1}, and the two properties after it are
        /// passed to the package unchanged.
        /// </summary>
        private const string ControlPanelInstalationArgumentsFormatString = "/i \"{0}\" /limev \"{1}\" PROCESSTOWAIT=Contoso.CommonInstaller.ControlPanel STARTAFTERINSTALL=1";
        /// <summary>
        /// {0} receives a local timestamp down to the second, so updates started in different
        /// seconds write separate logs.
        /// </summary>
        private const string ControlPanelLogFileNameFormatString = "ContosoControlPanelUpdate_{0}_log.txt";

        private readonly RuntimeServiceClient runtimeServiceClient;
        private readonly string downloadFolder;

        /// <summary>
        /// Filled on first access of ControlPanelLatestVersion; while the service returns null, the
        /// lookup is repeated on every access.
        /// </summary>
        private ProductVersion controlPanelLatestVersion;

        /// <summary>
        /// Holds the source for the most recent download attempt; InitiateDownloader replaces it,
        /// including for the unsecure retry.
        /// </summary>
        private CancellationTokenSource cancellationToken;

        /// <summary>SSL/TLS establishment error must occur once.</summary>
        private bool sslTlsErrorOccurred;

        public SelfUpdater()
            : this(RuntimeServiceClient.Instance)
        {
        }

        public SelfUpdater(RuntimeServiceClient runtimeServiceClient)
        {
            this.runtimeServiceClient = runtimeServiceClient;
            // Only the path is computed here, and each instance gets a different folder;
            // StartDownload creates the folder if it does not exist yet.
            this.downloadFolder = GetTempFolder();
        }

        public event EventHandler<DownloadProgressEventArgs> DownloadProgressChanged;
        public event EventHandler UpdateStarted;

        private ProductVersion ControlPanelLatestVersion
        {
            get
            {
                if (this.controlPanelLatestVersion == null)
                {
                    this.controlPanelLatestVersion = UtilityProductService.ControlPanelProduct;
                }

                return this.controlPanelLatestVersion;
            }
        }

        private string DownloadFilePath
        {
            get
            {
                return Path.Combine(this.downloadFolder, ControlPanelInstallerFileName);
            }
        }

        public bool CheckForUpdate()
        {
            var controlPanelInstalledVersion = ApplicationVersionHelper.ApplicationVersion;
            if (ControlPanelLatestVersion == null)
            {
                return false;
            }

            Version controlPanelLatestVersion;
            if (!VersionHelper.TryParse(ControlPanelLatestVersion.Version, out controlPanelLatestVersion))
            {
                var reportDictionary = new Dictionary<string, object>
                {
                    { "ParseVersionError", ControlPanelLatestVersion.Version }
                };
                // The metric call is started and its result is not waited on before returning.
                runtimeServiceClient.ReportMetricsAsync("ControlPanelUpdateError", reportDictionary);
                return false;
            }


            if (controlPanelInstalledVersion < controlPanelLatestVersion)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns at once and runs StartDownload through the delegate's BeginInvoke. Any exception
        /// StartDownload throws is caught in the callback and reported as a ControlPanelUpdateError
        /// metric with the innermost message, so it never reaches the caller.
        /// </summary>
        public void StartUpdateAsync()
        {
            Action updateAction = () =>
            {
                this.StartDownload();
            };

            AsyncCallback callback = r =>
            {
                try
                {
                    // EndInvoke rethrows whatever StartDownload threw, which is why it sits inside
                    // the try.
                    updateAction.EndInvoke(r);
                }
                catch (Exception ex)
                {
                    var reportDictionary = new Dictionary<string, object>
                    {
                        { "Exception", MetricsHelper.GetInnerMostExceptionMessage(ex) }
                    };
                    runtimeServiceClient.ReportMetricsAsync("ControlPanelUpdateError", reportDictionary);
                }
            };

            updateAction.BeginInvoke(callback, null);
        }

        public void CancelDownload()
        {
            // Copies the field first, so a replacement made by the retry between the null check
            // and Cancel cannot cause a null dereference; before any download has started this
            // does nothing.
            var cancel = this.cancellationToken;
            if (cancel != null)
            {
                cancel.Cancel();
            }
        }

        /// <summary>
        /// Expects the first install package's source to be a DownloadSourceInfo whose Kind is the
        /// website source kind cast to below; any other shape makes an as cast yield null, and the
        /// member access then throws NullReferenceException.
        /// </summary>
        public DownloadOptionFile GetDownloadOptionFile()
        {
            var downloadSourceInfo = ControlPanelLatestVersion.InstallInfo.InstallPackages[0].SourceInfo as DownloadSourceInfo;

            return (downloadSourceInfo.Kind as TelerikWebsiteDownloadSourceKind).File;
        }

        /// <summary>
        /// Creates the temp folder on first use, asks the runtime service for the secure file
        /// location and starts the first download attempt.
        /// </summary>
        private void StartDownload()
        {
            if (!Directory.Exists(this.downloadFolder))
            {
                Directory.CreateDirectory(this.downloadFolder);
            }

            var @file = this.GetDownloadOptionFile();

            var downloadAddress = this.runtimeServiceClient.GetFileLocation(@file);

            this.InitiateDownloader(downloadAddress);
        }

        /// <summary>
        /// Dispatches by event type in a fixed order. A failure whose errors include an SSL/TLS
        /// error is retried once from the unsecure location. A second such failure, any other
        /// failure, or a cancellation goes to OnFailed, which throws.
        /// </summary>
        private void OnDownloadEvent(DownloadEvent downloadEvent)
        {
            DownloadProgressEvent progressEvent;
            if ((progressEvent = downloadEvent as DownloadProgressEvent) != null)
            {
                this.OnProgressChanged((int)progressEvent.Progress);
                return;
            }

            DownloadFinishedEvent completed;
            if ((completed = downloadEvent as DownloadFinishedEvent) != null)
            {
                this.OnCompleted(completed.Context);
                return;
            }

            if (downloadEvent is DownloadCanceledEvent)
            {
                this.OnFailed(new OperationCanceledException("Update cancelled during download."));
                return;
            }

            DownloadFailedEvent failed;
            if ((failed = downloadEvent as DownloadFailedEvent) != null
                && InnerExceptionSearcher.CheckSslTlsErrorExists(failed.Errors)
                && !this.sslTlsErrorOccurred)
            {
                // Set before retrying, so a TLS failure of the retry itself falls through to the
                // plain failure branch below; the flag is never reset, so an instance falls back
                // at most once.
                this.sslTlsErrorOccurred = true;
                var @file = this.GetDownloadOptionFile();
                var downloadAddress = this.runtimeServiceClient.GetUnsecureFileLocation(@file);

                // The metric records which file is being fetched from the unsecure address and the
                // innermost messages of the original errors.
                RuntimeServiceClient.Instance.ReportMetricsAsync("HTTPProtocolUsed", this.GetPayload(@file, failed, downloadAddress));
                this.InitiateDownloader(downloadAddress);

                return;
            }

            if ((failed = downloadEvent as DownloadFailedEvent) != null)
            {
                this.OnFailed(new AggregateException(failed.Errors));
            }
        }

        private void OnProgressChanged(int downloadProgress)
        {
            if (this.DownloadProgressChanged != null)
            {
                this.DownloadProgressChanged(this, new DownloadProgressEventArgs(downloadProgress));
            }
        }

        /// <summary>
        /// File.Create overwrites any earlier installer at the same path. Both streams are disposed
        /// before StartInstall, so the file is complete and closed when msiexec opens it.
        /// </summary>
        private void OnCompleted(DownloadContext context)
        {
            using (Stream s = context.OpenDownloadedFile())
            using (var fs = File.Create(this.DownloadFilePath))
            {
                s.CopyTo(fs);
            }

            this.StartInstall();
        }

        /// <summary>
        /// Throws on whichever thread raised the download event, so the exception surfaces wherever
        /// the downloader invokes its callback.
        /// </summary>
        private void OnFailed(Exception exception)
        {
            throw exception;
        }

        /// <summary>
        /// msiexec is started without waiting for it, so UpdateStarted means the installer process
        /// was launched, not that installation finished.
        /// </summary>
        private void StartInstall()
        {
            var process = new Process
            {
                StartInfo =
                {
                    FileName = MsiExecFileName,
                    Arguments = string.Format(ControlPanelInstalationArgumentsFormatString, this.DownloadFilePath, this.GetLogFileName())
                }
            };

            process.Start();

            this.OnUpdateStarted();
        }

        private void OnUpdateStarted()
        {
            if (this.UpdateStarted != null)
            {
                this.UpdateStarted(this, new System.EventArgs());
            }
        }

        private string GetLogFileName()
        {
            var fileName = string.Format(ControlPanelLogFileNameFormatString, DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"));
            return Path.Combine(this.downloadFolder, fileName);
        }

        /// <summary>
        /// Builds a path under the user's temp folder with a fresh GUID as its name; nothing is
        /// created on disk here.
        /// </summary>
        private string GetTempFolder()
        {
            string baseFolder = Path.GetTempPath();
            string tempFolder = Guid.NewGuid().ToString();
            string path = Path.Combine(baseFolder, tempFolder);

            return path;
        }

        private IDictionary<string, object> GetPayload(DownloadOptionFile file, DownloadFailedEvent failed, string address)
        {
            return new Dictionary<string, object>
            {
                { "FileArtifact", PayloadFactory.GetFileArtifactPayload(file, address) },
                { "Exception", MetricsHelper.GetInnerMostExceptionsMessages(failed.Errors) }
            };
        }

        /// <summary>
        /// Each call creates a new downloader with no proxy and a new cancellation source; the size
        /// threshold passed is 6 × 1024 × 1024 = 6,291,456 bytes.
        /// </summary>
        private void InitiateDownloader(string downloadAddress)
        {
            var uri = new Uri(downloadAddress);
            WebProxy proxy = null;
            long minFileSizeToChunkRequests = 6L * 1024L * 1024L; // 6 MB
            this.cancellationToken = new CancellationTokenSource();
            DownloadContext context;

            var downloader = new ByteRangeDownloader(proxy);
            downloader.Start(uri, minFileSizeToChunkRequests, this.OnDownloadEvent, out context, this.cancellationToken);
        }
    }
}
