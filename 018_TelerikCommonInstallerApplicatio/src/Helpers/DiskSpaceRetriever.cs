using System.IO;

namespace Telerik.CommonInstaller.Application.Helpers
{
    /// <summary>
    /// The free space on the drive of a root path, in megabytes.
    /// </summary>
    public class DiskSpaceRetriever
    {
        private const double BytesInMegabyte = 1024 * 1024;

        public DiskSpaceRetriever(string rootPath)
        {
            this.RootPath = rootPath;
        }

        public string RootPath { get; private set; }

        public double GetAvailableFreeSpaceMB()
        {
            return new DriveInfo(this.RootPath).AvailableFreeSpace / BytesInMegabyte;
        }
    }
}
