/*
 * Declares the file-system abstraction that FileOperator implements, so code can depend on an
 * interface instead of static File, Directory and Path calls. The DirectoryTraversalType enum
 * selects the search direction passed to FindFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Telerik.IO.FileSystem
{
    /// <summary>
    /// FileOperator.FindFile acts on ParentsRoot, searching the start directory and then each
    /// ancestor.
    /// </summary>
    public enum DirectoryTraversalType
    {
        AllChilds,
        AllParents,
        ChildsRoot,
        ParentsRoot,
    }

    public interface IFileOperator
    {
        IEnumerable<string> EnumerateDirectoryFiles(string directoryPath, string pattern, SearchOption searchOption);

        string CombinePath(params string[] paths);

        IEnumerable<string> EnumerateDirectories(string directoryPath, string pattern,
            SearchOption searchOption);

        void WriteAllLines(string path, IEnumerable<string> content);

        bool CheckExists(string fileName);

        string GetFileName(string filePath);

        string GetFileNameWithoutExtension(string filePath);

        /// <summary>
        /// Returns the first path of the form "name (n).ext", with n starting at 2, that does not
        /// exist. The given path itself is not checked.
        /// </summary>
        string GetAlternativeFileName(string filePath);

        /// <summary>
        /// For ParentsRoot, FileOperator returns null when no directory up the chain contains the
        /// file.
        /// </summary>
        FileInfo FindFile(string fileName, DirectoryInfo currentDirectory, DirectoryTraversalType traversalType);

        void Copy(string sourceFileName, string destinationFileName);

        void Copy(string sourceFileName, string destinationFileName, bool overwrite);

        bool CheckDirectoryExists(string directoryName);

        DirectoryInfo CreateDirectory(string directoryName);

        FileStream CreateFile(string fileName);

        StreamWriter CreateTextFile(string fileName);

        /// <summary>
        /// When append is false, existing content is replaced; a missing file is created either
        /// way.
        /// </summary>
        void WriteTextToFile(string path, string content, bool append, Encoding encoding);

        void DeleteFile(string filePath);

        void SetFileAttributes(string filePath, FileAttributes attributes);

        string[] GetDirectoryFiles(string directoryPath);

        string[] GetDirectoryFiles(string directoryPath, string pattern);

        string[] GetDirectoryFiles(string directoryPath, string pattern, SearchOption searchOption);

        /// <summary>
        /// Searches only the top directory.
        /// </summary>
        FileInfo[] GetDirectoryFileInfos(string directoryPath, string patternt);

        FileInfo[] GetDirectoryFileInfos(string directoryPath, string pattern, SearchOption searchOption);

        string[] GetDirectories(string directoryPath);

        string[] GetDirectories(string directoryPath, string pattern, SearchOption searchOption);

        DirectoryInfo[] GetDirectories(DirectoryInfo directoryInfo);

        DirectoryInfo GetParentDirectory(string path);

        /// <summary>
        /// excludePattern is a search pattern; immediate subdirectories that match it are removed
        /// from the result.
        /// </summary>
        string[] GetDirectories(string directoryPath, string excludePattern);

        string GetDirectoryName(string path);

        string CombinePath(string path1, string path2);

        string GetPathRoot(string path);

        /// <summary>
        /// Creates an empty file on disk and returns its full path.
        /// </summary>
        string GetTempFileName();

        IEnumerable<string> ReadAllLines(string path);

        string ReadAllText(string filePath);

        string ReadAllText(string filePath, Encoding encoding);

        /// <summary>
        /// The FileOperator implementation always writes UTF-8.
        /// </summary>
        void WriteAllText(string filePath, string content);

        void WriteAllText(string path, string contents, Encoding encoding);

        /// <summary>
        /// True when the read-only flag cannot be cleared or an exclusive read-write open fails
        /// with IOException. The file's attributes are restored afterwards.
        /// </summary>
        bool CheckIsLocked(string path);

        AssemblyName GetAssemblyNameFromPath(string path);

        IFileVersionInfoWrap GetVersionInfo(string filePath);

        DateTime GetModifiedDate(string filePath);

        void DeleteDirectory(string directoryToRemove, bool recursive = false);

        /// <summary>
        /// A failure to clear the flag is ignored, but a missing file still throws.
        /// </summary>
        void TryRemoveReadOnlyAttributes(string targetFilePath);

        /// <summary>
        /// Merges into the destination, overwriting files that share a name and keeping the others.
        /// </summary>
        void CopyDirectoryRecursive(string sourceDirectory, string destinationDirectory);
    }
}
