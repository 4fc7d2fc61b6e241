using System;
using Telerik.IO.FileSystem;

namespace Telerik.CommonInstaller.SystemWrappers.FileSystem
{
    /// <summary>
    /// The file operator of Telerik.IO under the names the installer parts call.
    /// </summary>
    public interface IFileSystemOperator : IFileOperator
    {
        bool FileExists(string filePath);

        bool DirectoryExists(string directoryPath);

        bool ContainsInvalidPathChars(string path);

        Version GetFileVersion(string filePath);
    }
}
