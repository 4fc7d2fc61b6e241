/*
 * Opens a file inside the isolated storage store held by a DownloadsStorage instance, with the
 * given mode, access and sharing. It keeps the path and storage it was opened with.
 */
using System.IO;
using System.IO.IsolatedStorage;

namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    using System;

    class DownloadFileStream : IsolatedStorageFileStream
    {
        DownloadsStorage storage;
        string path;

        internal DownloadFileStream(string path, FileMode mode, FileAccess access, FileShare share, DownloadsStorage storage)
            : base(path, mode, access, share, storage.IsolatedStorageFile)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (storage == null)
            {
                throw new ArgumentNullException("storage");
            }

            this.path = path;
            this.storage = storage;
        }
    }
}
