/*
 * One downloadable release of a product: version, dates, download type and files, with release
 * type and stage kept as text. ReleaseEqualityComparer decides equality on a subset of these
 * fields.
 */
using System;

namespace Telerik.CommonInstaller.DataModels
{
    /// <summary>
    /// Numbering starts at 1, so default(DownloadType), which is 0, matches no named member.
    /// </summary>
    public enum DownloadType {Free = 1, Purchase = 2, Trial = 3}
    public class Release
    {
        public Guid ReleaseId { get; set; }

        public string ProductCode { get; set; }

        public FileVersion Version { get; set; }

        public Guid DownloadOptionId { get; set; }

        public DownloadType DownloadType { get; set; }

        public DateTime ReleaseDate { get; set; }

        public string ReleaseType { get; set; }

        public string DevelopmentStage { get; set; }

        public DownloadFile[] Files { get; set; }
    }
}
