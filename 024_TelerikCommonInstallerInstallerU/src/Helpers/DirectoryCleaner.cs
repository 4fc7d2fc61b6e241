/*
 * Empties the user's download folder of the installers downloaded into it (*.msi, *.exe), as the
 * options' "delete cache" does; the summary page runs it at shutdown when the user asked for it.
 */
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public class DirectoryCleaner
    {
        private static readonly string[] DownloadedFilesSearchPatterns = { "*.msi", "*.exe" };

        private readonly IFileSystemOperator fileSystemOperator = new FileSystemOperator();

        public void CleanDownloads()
        {
            var downloadDirectory = InstallationHelper.Instance.DownloadDir;
            if (!this.fileSystemOperator.DirectoryExists(downloadDirectory))
            {
                return;
            }

            foreach (var searchPattern in DownloadedFilesSearchPatterns)
            {
                foreach (var file in this.fileSystemOperator.GetDirectoryFiles(downloadDirectory, searchPattern))
                {
                    this.fileSystemOperator.DeleteFile(file);
                }
            }
        }
    }
}
