/*
 * The exception DownloadOperation fails with; it can carry the underlying download error as its
 * inner exception.
 */
using System;

namespace Telerik.CommonInstaller.Operations.Download
{
    public class DownloadOperationException : Exception
    {
        public DownloadOperationException(string message)
            : base(message)
        {
        }

        public DownloadOperationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
