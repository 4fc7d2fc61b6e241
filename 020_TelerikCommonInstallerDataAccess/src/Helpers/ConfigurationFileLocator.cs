/*
 * Finds where an installer configuration file is: the configuration files are the files of the
 * latest public release of the configuration product, and their location comes from the downloads
 * service as for any other file.
 */
using System;
using System.Linq;
using Telerik.CommonInstaller.DataModels;

namespace Telerik.CommonInstaller.DataAccess.Helpers
{
    public class ConfigurationFileLocator
    {
        private const string ConfigurationProductCode = "InstallerConfiguration";

        private readonly IDownloadsService downloadsService;

        public ConfigurationFileLocator(IDownloadsService downloadsService)
        {
            this.downloadsService = downloadsService;
        }

        public string GetFileLocation(string fileName)
        {
            Release release = this.downloadsService.GetPublicDownloads(new[] { ConfigurationProductCode })
                .OrderByDescending(r => r.ReleaseDate)
                .First();
            DownloadFile file = release.Files.First(f => string.Equals(f.Name, fileName, StringComparison.OrdinalIgnoreCase));

            return this.downloadsService.GetFileLocation(new DownloadOptionFile
            {
                FileId = file.Id,
                Hash = file.Hash,
                Name = file.Name,
                ReleaseId = release.ReleaseId,
                DownloadOptionId = release.DownloadOptionId
            });
        }
    }
}
