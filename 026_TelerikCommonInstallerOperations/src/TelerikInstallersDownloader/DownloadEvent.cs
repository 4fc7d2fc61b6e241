/*
 * Base for all download notices; Report passes the event to the reporter that
 * EventsExtensions.Create attached.
 */
using System;

namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public abstract class DownloadEvent
    {
        protected DownloadEvent()
        {
        }

        public DownloadContext Context { get; set; }
        public string Message { get; set; }

        internal Action<DownloadEvent> Reporter { get; set; }

        internal void Report()
        {
            this.Reporter.Invoke(this);
        }
    }
}
