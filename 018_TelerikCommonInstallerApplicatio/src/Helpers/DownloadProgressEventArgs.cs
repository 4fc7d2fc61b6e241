/*
 * Carries one download progress value to handlers, fixed at construction.
 */
using System;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class DownloadProgressEventArgs : EventArgs
    {
        public DownloadProgressEventArgs(int downloadProgress)
        {
            this.DownloadProgress = downloadProgress;
        }

        public int DownloadProgress { get; private set; }
    }
}
