/*
 * Declares a transient-error test and a retry delegate that gets the retry count and last
 * exception and returns its delay as an out value, plus a download client that starts, cancels and
 * raises progress and completion events.
 */
using System;
using System.ComponentModel;

namespace Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling
{
    public interface ITransientErrorDetectionStrategy
    {
        bool IsTransient(Exception ex);
    }

    public delegate bool ShouldRetry(int retryCount, Exception lastException, out TimeSpan delay);
}

namespace Telerik.CommonInstaller.Operations.Download
{
    public interface IRetryingDownloadClient
    {
        event EventHandler<AsyncCompletedEventArgs> DownloadFileCompleted;

        event EventHandler<DownloadProgressEventArgs> DownloadProgressChanged;

        void StartDownloadAsync();

        void CancelDownloadAsync();

        void Dispose();
    }
}
