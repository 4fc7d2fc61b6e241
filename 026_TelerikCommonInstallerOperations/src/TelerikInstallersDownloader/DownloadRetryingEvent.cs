/*
 * Reported on each policy retry, carrying its retry count, delay and last exception.
 */
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;

namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadRetryingEvent : DownloadEvent
    {
        public RetryingEventArgs RetryingArguments { get; set; }
    }
}
