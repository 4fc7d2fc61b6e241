/*
 * Base for notices that carry a single exception, set through WithError.
 */
using System;

namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class ErrorEvent : DownloadEvent
    {
        public Exception Exception { get; set; }
    }
}
