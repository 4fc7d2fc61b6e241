/*
 * Creates the real RetryingDownloadClient used by DownloadOperation's public constructor. The
 * interface lets another factory come in through the protected constructor.
 */
using System;
using Telerik.CommonInstaller.Operations.Download;

namespace Telerik.CommonInstaller.Operations.Helpers
{
    public class RetryingDownloadClientFactory : IRetryingDownloadClientFactory
    {
        public IRetryingDownloadClient Create(IDownloadMirrorInfo startInfo, string targetFileName, long fileSize, Func<string, bool> retryCallback)
        {
            return new RetryingDownloadClient(startInfo, targetFileName, fileSize, retryCallback);
        }
    }
}
