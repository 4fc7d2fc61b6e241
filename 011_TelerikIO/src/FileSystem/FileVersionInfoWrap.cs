/*
 * Exposes a file's version, description and product name through IFileVersionInfoWrap. The
 * constructor only stores the path. FileVersionInfo.GetVersionInfo is called on the first property
 * or ToString access, and the result is cached, so every later access reuses that one read. A
 * missing file therefore shows up as an exception on first access, not at construction.
 */
using System.Diagnostics;

namespace Telerik.IO.FileSystem
{
    public class FileVersionInfoWrap : IFileVersionInfoWrap
    {
        private readonly string filePath;
        private FileVersionInfo fileVersionInfo;

        public FileVersionInfoWrap(string filePath)
        {
            this.filePath = filePath;
        }

        public string FileVersion
        {
            get
            {
                return this.FileVersionInfo.FileVersion;
            }
        }

        public string FileDescription
        {
            get
            {
                return this.FileVersionInfo.FileDescription;
            }
        }

        public string ProductName
        {
            get
            {
                return this.FileVersionInfo.ProductName;
            }
        }

        private FileVersionInfo FileVersionInfo
        {
            get
            {
                // The cache is filled once; later changes to the file are not reflected by this
                // instance.
                if (this.fileVersionInfo == null)
                {
                    this.fileVersionInfo = FileVersionInfo.GetVersionInfo(this.filePath);
                }

                return this.fileVersionInfo;
            }
        }

        public override string ToString()
        {
            return this.FileVersionInfo.ToString();
        }
    }
}
