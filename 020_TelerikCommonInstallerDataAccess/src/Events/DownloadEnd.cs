/*
 * Log event recording how a file download finished. It copies the product, release, download
 * option and file identifiers from a DownloadOptionFile and adds the outcome status and the
 * elapsed seconds.
 */
using Telerik.CommonInstaller.DataModels;
using System;

namespace Telerik.CommonInstaller.DataAccess.Events
{
    public class DownloadEnd : ILogEvent
    {
        /// <summary>
        /// A null file throws on the first property read, and the identifiers are copied once as
        /// values.
        /// </summary>
        public DownloadEnd(DownloadOptionFile file, string status, int elapsedSeconds)
        {
            ProductId = file.ProductId;
            ReleaseId = file.ReleaseId;
            DownloadOptionId = file.DownloadOptionId;
            ArtifactId = file.FileId;
            Status = status;
            ElapsedSeconds = elapsedSeconds;
        }

        public int ProductId { get; private set; }

        public Guid ReleaseId { get; private set; }

        public Guid DownloadOptionId { get; private set; }

        public Guid ArtifactId { get; private set; }

        public string Status { get; private set; }

        public int ElapsedSeconds { get; private set; }

        public string GetLogType()
        {
            return "DownloadEnd";
        }
    }
}
