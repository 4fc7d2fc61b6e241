using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;
using System;
using System.Threading;
using System.Threading.Tasks;
using Telerik.CommonInstaller.Operations.TelerikInstallersDownloader;

namespace Telerik.CommonInstaller.Operations.ByteRangeDownloader
{
    /// <summary>
    /// Starts every download on a new ByteRangeDownloader, so a restarted download begins afresh
    /// instead of resuming the finished one.
    /// </summary>
    public class ByteRangeDownloaderWrapper : IByteRangeDownloader
    {
        public Task<DownloadContext> Start(
            Uri remoteLocation,
            long downloadChunkSize,
            Action<DownloadEvent> eventReporter,
            out DownloadContext downloadContext,
            CancellationTokenSource cancellationTokenSource = null,
            RetryPolicy retryPolicy = null)
        {
            return new TelerikInstallersDownloader.ByteRangeDownloader().Start(remoteLocation, downloadChunkSize, eventReporter, out downloadContext, cancellationTokenSource, retryPolicy);
        }
    }
}
