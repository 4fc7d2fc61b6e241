/*
 * Turns the single callback the downloader accepts into typed .NET events. OnDownloadEvent checks
 * the runtime type of each download event and raises the matching event with the event wrapped in
 * DownloadEventArgs. It also keeps a flag that routes only the first SSL/TLS failure to a separate
 * event and asks a callback how to treat MD5 mismatches.
 */
using System;
using Telerik.CommonInstaller.Operations.TelerikInstallersDownloader;
using Telerik.CommonInstaller.DataAccess.Exceptions;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.Operations.Helpers;
using Telerik.CommonInstaller.Operations.Download;

namespace Telerik.CommonInstaller.Operations.ByteRangeDownloader
{
    /// <summary>
    /// Carries one typed download event so it fits EventHandler&lt;T&gt;; Event is set only in the
    /// constructor.
    /// </summary>
    public class DownloadEventArgs<TEventArgs> : EventArgs 
        where TEventArgs : DownloadEvent
    {
        public DownloadEventArgs(TEventArgs eventArgs)
        {
            this.Event = eventArgs;
        }

        public TEventArgs Event { get; private set; }
    }

    public class DownloadEventHandler
    {
        public event EventHandler<DownloadEventArgs<DownloadFinishedEvent>> Completed;
        public event EventHandler<DownloadEventArgs<DownloadCanceledEvent>> Cancelled;
        public event EventHandler<DownloadEventArgs<DownloadFailedEvent>> Failed;
        /// <summary>
        /// Raised instead of Failed for the first failure whose errors contain an SSL/TLS error.
        /// </summary>
        public event EventHandler<DownloadEventArgs<DownloadFailedEvent>> SslTlsErrorOccurred;
        public event EventHandler<DownloadEventArgs<DownloadProgressEvent>> ProgressChanged;
        public event EventHandler<DownloadEventArgs<DownloadRetryingEvent>> RetryingRequired;
        public event EventHandler<DownloadEventArgs<DownloadProtocolViolationEvent>> ProtocolViolationOccurred;
        /// <summary>
        /// Raised on an MD5 mismatch when there is no callback or it returns false.
        /// </summary>
        public event EventHandler<DownloadEventArgs<DownloadMD5HashMismatchEvent>> MD5HashCheckFailed;
        /// <summary>
        /// Raised on an MD5 mismatch when the callback returns true.
        /// </summary>
        public event EventHandler<DownloadEventArgs<DownloadMD5HashMismatchEvent>> RestartRequired;

        /// <summary>
        /// Receives the mismatch message; returning true chooses a restart.
        /// </summary>
        private readonly Func<string, bool> checkShouldRetryCallback;
        /// <summary>
        /// Never reset, so the SSL/TLS branch can fire at most once per handler instance.
        /// </summary>
        private bool sslTlsErrorOccurred;

        public DownloadEventHandler(Func<string, bool> checkShouldRetryCallback)
        {
            this.checkShouldRetryCallback = checkShouldRetryCallback;
        }

        /// <summary>
        /// Branches are tried in order and only the first match raises an event; an event of none
        /// of these types raises nothing.
        /// </summary>
        public void OnDownloadEvent(DownloadEvent downloadEvent)
        {
            DownloadProgressEvent progressEvent;
            DownloadFinishedEvent finishEvent;
            DownloadFailedEvent failedEvent;
            DownloadCanceledEvent canceledEvent;
            DownloadRetryingEvent retryingEvent;
            DownloadProtocolViolationEvent protocolViolationEvent;
            DownloadMD5HashMismatchEvent hashMismatchEvent;

            if ((progressEvent = downloadEvent as DownloadProgressEvent) != null)
            {
                this.OnProgressChanged(new DownloadEventArgs<DownloadProgressEvent>(progressEvent));
            }
            else if ((finishEvent = downloadEvent as DownloadFinishedEvent) != null)
            {
                this.OnCompleted(new DownloadEventArgs<DownloadFinishedEvent>(finishEvent));
            }
            else if ((canceledEvent = downloadEvent as DownloadCanceledEvent) != null)
            {
                this.OnCancelled(new DownloadEventArgs<DownloadCanceledEvent>(canceledEvent));
            }
            else if ((failedEvent = downloadEvent as DownloadFailedEvent) != null && failedEvent.Errors.CheckSslTlsErrorExists() && !sslTlsErrorOccurred)
            {
                this.sslTlsErrorOccurred = true;
                this.OnSslTlsErrorOccurred(new DownloadEventArgs<DownloadFailedEvent>(failedEvent));
            }
            else if ((failedEvent = downloadEvent as DownloadFailedEvent) != null)
            {
                this.OnFailed(new DownloadEventArgs<DownloadFailedEvent>(failedEvent));
            }
            else if ((retryingEvent = downloadEvent as DownloadRetryingEvent) != null)
            {
                this.OnRetryingRequired(new DownloadEventArgs<DownloadRetryingEvent>(retryingEvent));
            }
            else if ((protocolViolationEvent = downloadEvent as DownloadProtocolViolationEvent) != null)
            {
                this.OnProtocolViolationOccurred(new DownloadEventArgs<DownloadProtocolViolationEvent>(protocolViolationEvent));
            }
            else if ((hashMismatchEvent = downloadEvent as DownloadMD5HashMismatchEvent) != null)
            {
                // The user is asked whether to download the damaged file again.
                var args = new DownloadEventArgs<DownloadMD5HashMismatchEvent>(hashMismatchEvent);
                // A null callback or a false answer picks MD5HashCheckFailed, true picks
                // RestartRequired; if the chosen event has no subscriber, nothing happens.
                var handler = this.checkShouldRetryCallback != null && this.checkShouldRetryCallback(hashMismatchEvent.Message) ? this.RestartRequired : this.MD5HashCheckFailed;
                handler?.Invoke(this, args);
            }
        }

        /// <summary>
        /// Each raiser checks for subscribers first, so raising an event that nobody handles does
        /// nothing.
        /// </summary>
        protected void OnCompleted(DownloadEventArgs<DownloadFinishedEvent> args)
        {
            if (this.Completed != null)
            {
                this.Completed(this, args);
            }
        }

        protected void OnCancelled(DownloadEventArgs<DownloadCanceledEvent> args)
        {
            if (this.Cancelled != null)
            {
                this.Cancelled(this, args);
            }
        }

        protected void OnFailed(DownloadEventArgs<DownloadFailedEvent> args)
        {
            if (this.Failed != null)
            {
                this.Failed(this, args);
            }
        }

        protected void OnProgressChanged(DownloadEventArgs<DownloadProgressEvent> args)
        {
            if (this.ProgressChanged != null)
            {
                this.ProgressChanged(this, args);
            }
        }

        protected void OnProtocolViolationOccurred(DownloadEventArgs<DownloadProtocolViolationEvent> args)
        {
            if (this.ProtocolViolationOccurred != null)
            {
                this.ProtocolViolationOccurred(this, args);
            }
        }

        protected void OnSslTlsErrorOccurred(DownloadEventArgs<DownloadFailedEvent> args)
        {
            if (this.SslTlsErrorOccurred != null)
            {
                this.SslTlsErrorOccurred(this, args);
            }
        }

        protected void OnRetryingRequired(DownloadEventArgs<DownloadRetryingEvent> args)
        {
            if (this.RetryingRequired != null)
            {
                this.RetryingRequired(this, args);
            }
        }
    }
}
