using System;

namespace Telerik.CommonInstaller.Operations.Download
{
    public class DownloadProgressEventArgs : EventArgs
    {
        public DownloadProgressEventArgs(int downloadProgress)
        {
            this.DownloadProgress = downloadProgress;
        }

        /// <summary>
        /// Percent of the file received, 0 to 100.
        /// </summary>
        public int DownloadProgress { get; private set; }
    }
}
