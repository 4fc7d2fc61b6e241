/*
 * Failure notice carrying every exception collected from the preflight or from faulted segments.
 */
using System;

namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadFailedEvent : DownloadEvent
    {
        public Exception[] Errors { get; set; }
    }
}
