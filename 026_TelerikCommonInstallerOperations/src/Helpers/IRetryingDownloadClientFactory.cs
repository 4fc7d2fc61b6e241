/*
 * Factory contract that builds a retrying download client for a mirror, target file, expected size
 * and retry callback.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;
using Telerik.CommonInstaller.Operations.Download;

namespace Telerik.CommonInstaller.Operations.Helpers
{
    public interface IRetryingDownloadClientFactory
    {
        IRetryingDownloadClient Create(IDownloadMirrorInfo startInfo, string targetFileName, long fileSize, Func<string, bool> retryCallback);
    }
}
