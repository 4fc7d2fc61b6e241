/*
 * Wraps a WebClient that saves one mirror's address to a local path, sending the mirror's cookie
 * as a request header when there is one. Progress is turned into a percent of the expected file
 * size. Completion passes through a retry chain: the back-off allows up to RetryCount transient
 * retries, and after that the caller's callback may restart the whole cycle. DownloadFileCompleted
 * is raised only when neither path continues, so subscribers see only the final outcome.
 */
using System;
using System.ComponentModel;
using System.Net;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;
using Telerik.CommonInstaller.Operations.TelerikInstallersDownloader;

namespace Telerik.CommonInstaller.Operations.Download
{
    /// <summary>
    /// Downloads one file from one mirror. A transient failure is retried after an exponential
    /// back-off; when the retries run out, or the failure is not transient, the retry callback (when
    /// given) decides whether to start over. Otherwise DownloadFileCompleted reports the failure.
    /// </summary>
    public class RetryingDownloadClient : IRetryingDownloadClient
    {
        /// <summary>
        /// Number of transient retries the back-off allows before the callback is asked.
        /// </summary>
        private const int RetryCount = 5;

        private readonly IDownloadMirrorInfo mirrorInfo;
        private readonly string localFilePath;
        private readonly long fileSize;
        private readonly Func<string, bool> retryCallback;
        private readonly ITransientErrorDetectionStrategy errorDetectionStrategy = new DownloadTransientErrorDetectionStrategy();
        private readonly WebClient webClient = new WebClient();
        private ShouldRetry shouldRetry;
        private int retryCount;

        public RetryingDownloadClient(IDownloadMirrorInfo mirrorInfo, string localFilePath, long fileSize, Func<string, bool> retryCallback)
        {
            this.mirrorInfo = mirrorInfo;
            this.localFilePath = localFilePath;
            this.fileSize = fileSize;
            this.retryCallback = retryCallback;
            this.ResetRetries();
            if (mirrorInfo.AuthenticationCookie != null)
            {
                this.webClient.Headers.Add(HttpRequestHeader.Cookie, mirrorInfo.AuthenticationCookie.ToString());
            }

            this.webClient.DownloadProgressChanged += this.WebClient_DownloadProgressChanged;
            this.webClient.DownloadFileCompleted += this.WebClient_DownloadFileCompleted;
        }

        public event EventHandler<AsyncCompletedEventArgs> DownloadFileCompleted;

        public event EventHandler<DownloadProgressEventArgs> DownloadProgressChanged;

        public void StartDownloadAsync()
        {
            this.webClient.DownloadFileAsync(new Uri(this.mirrorInfo.Address), this.localFilePath);
        }

        public void CancelDownloadAsync()
        {
            this.webClient.CancelAsync();
        }

        public void Dispose()
        {
            this.webClient.Dispose();
        }

        private void ResetRetries()
        {
            // A new back-off delegate and a zero counter restore the full retry budget. The
            // arguments are retry count, minimum back-off, maximum back-off and delta.
            this.shouldRetry = new ExponentialBackoff(RetryCount, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(2)).GetShouldRetry();
            this.retryCount = 0;
        }

        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // With a known size, the percent comes from bytes and is capped at 100: 300 of 1,200
            // bytes gives 25. With a size of zero or less, the WebClient's own percentage is used.
            int progress = this.fileSize > 0 ? (int)Math.Min(100, e.BytesReceived * 100 / this.fileSize) : e.ProgressPercentage;
            this.DownloadProgressChanged?.Invoke(this, new DownloadProgressEventArgs(progress));
        }

        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Successful and cancelled downloads skip all retry logic and are passed on unchanged.
            if (e.Error != null && !e.Cancelled)
            {
                // The counter is read before it is incremented, so the first retry is asked with
                // 0.
                if (this.errorDetectionStrategy.IsTransient(e.Error) && this.shouldRetry(this.retryCount++, e.Error, out TimeSpan delay))
                {
                    // The handler returns at once and the same WebClient restarts after the delay.
                    // No completion is raised for this failure.
                    TaskEx.Delay(delay.TotalMilliseconds).ContinueWith(t => this.StartDownloadAsync());
                    return;
                }

                // A true answer restarts with a full retry budget, so a callback that keeps
                // answering true keeps the download going.
                if (this.retryCallback != null && this.retryCallback(e.Error.Message))
                {
                    this.ResetRetries();
                    this.StartDownloadAsync();
                    return;
                }
            }

            // Reached on success, on cancel, or when neither retry path applies; the original
            // event args are forwarded.
            this.DownloadFileCompleted?.Invoke(this, e);
        }
    }
}
