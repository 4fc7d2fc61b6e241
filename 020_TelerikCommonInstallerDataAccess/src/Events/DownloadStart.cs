/*
 * Log event marking the start of a file download. It holds the product, release, download option
 * and file identifiers copied from a DownloadOptionFile.
 */
using Telerik.CommonInstaller.DataModels;
using System;

namespace Telerik.CommonInstaller.DataAccess.Events
{
    public class DownloadStart : ILogEvent
    {
        public DownloadStart(DownloadOptionFile file)
        {
            ProductId = file.ProductId;
            ReleaseId = file.ReleaseId;
            DownloadOptionId = file.DownloadOptionId;
            // The file's FileId is reported under the name ArtifactId, as in the download end and
            // installation events.
            ArtifactId = file.FileId;
        }

        public int ProductId { get; private set; }

        public Guid ReleaseId { get; private set; }

        public Guid DownloadOptionId { get; private set; }

        public Guid ArtifactId { get; private set; }

        public string GetLogType()
        {
            return "DownloadStart";
        }
    }
}
