/*
 * Plain record linking a file's id, hash and name to a product, a release and a download option.
 */
using System;

namespace Telerik.CommonInstaller.DataModels
{
    public class DownloadOptionFile
    {
        public int ProductId { get; set; }

        public Guid ReleaseId { get; set; }

        public Guid DownloadOptionId { get; set; }

        public Guid FileId { get; set; }

        public string Hash { get; set; }

        public string Name { get; set; }
    }
}
