/*
 * Contract for starting a chunked download of a URI: events go to the given reporter, and the
 * context comes back both as an out value and as the result of the task.
 */
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;
using System;
using System.Threading;
using System.Threading.Tasks;
using Telerik.CommonInstaller.Operations.TelerikInstallersDownloader;

namespace Telerik.CommonInstaller.Operations.ByteRangeDownloader
{
    public interface IByteRangeDownloader
    {
        Task<DownloadContext> Start(
            Uri remoteLocation,
            long downloadChunkSize,
            Action<DownloadEvent> eventReporter,
            out DownloadContext downloadContext,
            CancellationTokenSource cancellationTokenSource = null,
            RetryPolicy retryPolicy = null);
    }
}
