/*
 * Adds the installer's file checks on top of FileOperator. The existence tests delegate to
 * CheckExists and CheckDirectoryExists. A path is tested against the runtime's invalid path
 * characters. A file's version is built from the four file-version parts of its version resource.
 */
using System;
using System.Diagnostics;
using System.IO;
using Telerik.IO.FileSystem;

namespace Telerik.CommonInstaller.SystemWrappers.FileSystem
{
    public class FileSystemOperator : FileOperator, IFileSystemOperator
    {
        public bool FileExists(string filePath)
        {
            return this.CheckExists(filePath);
        }

        public bool DirectoryExists(string directoryPath)
        {
            return this.CheckDirectoryExists(directoryPath);
        }

        public bool ContainsInvalidPathChars(string path)
        {
            return path.IndexOfAny(Path.GetInvalidPathChars()) >= 0;
        }

        public Version GetFileVersion(string filePath)
        {
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(filePath);
            return new Version(versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart, versionInfo.FilePrivatePart);
        }
    }
}
