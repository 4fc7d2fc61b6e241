/*
 * Holds the mutable state of one download, shared by ByteRangeDownloader, its segment threads and
 * the caller. Pause and Resume only flip IsPaused, which ProcessStream polls after each read.
 * CancellationToken and CompletionSource are replaced on each Start call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    using System.IO;

    public class DownloadContext
    {
        public Uri RemoteLocation { get; set; }
        public Segment[] Segments { get; set; }
        public long DownloadChunkSize { get; set; }
        public long FileSize { get; set; }
        public long BytesReceived { get; set; }
        internal string LocalFile { get; set; }
        internal bool SupportsByteRanges { get; set; }
        internal bool ProtocolViolation { get; set; }
        internal bool IsPaused { get; set; }

        internal TaskCompletionSource<DownloadContext> CompletionSource { get; set; }
        internal Action<DownloadEvent> EventReporter { get; set; }

        internal CancellationTokenSource CancellationToken { get; set; }

        /// <summary>
        /// The file is opened with FileShare.None, so other opens of it fail while this stream is
        /// open.
        /// </summary>
        public Stream OpenDownloadedFile()
        {
            return DownloadsStorage.GetInstance().OpenFile(DownloadsStorage.FileRetryCount, LocalFile, FileAccess.Read, FileShare.None);
        }

        public void Pause()
        {
            this.IsPaused = true;
        }

        public void Resume()
        {
            this.IsPaused = false;
        }
    }
}
