/*
 * Implements IFileOperator, mostly as one-line pass-throughs to the static File, Directory and
 * Path APIs, so callers can work against the interface instead. A few members add their own logic.
 * GetAlternativeFileName probes the disk for an unused "name (n)" variant. FindFile walks up the
 * parent chain looking for a file. CheckIsLocked temporarily clears the read-only attribute and
 * tries an exclusive open. CopyDirectoryRecursive mirrors a directory tree. The class holds no
 * state apart from one format constant.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using FileAttributes = System.IO.FileAttributes;

namespace Telerik.IO.FileSystem
{
    public class FileOperator : IFileOperator
    {
        /// <summary>
        /// The placeholders are the base path, the counter and the extension. For example,
        /// "C:\docs\report", 2 and ".txt" give "C:\docs\report (2).txt".
        /// </summary>
        private const string AlternativeFileNameFormat = "{0} ({1}){2}";

        public IEnumerable<string> EnumerateDirectoryFiles(string directoryPath, string pattern,
            SearchOption searchOption)
        {
            return Directory.EnumerateFiles(directoryPath, pattern, searchOption);
        }

        public string CombinePath(params string[] paths)
        {
            return Path.Combine(paths);
        }

        public IEnumerable<string> EnumerateDirectories(string directoryPath, string pattern,
            SearchOption searchOption)
        {
            return Directory.EnumerateDirectories(directoryPath, pattern, searchOption);
        }

        public void WriteAllLines(string path, IEnumerable<string> content)
        {
            File.WriteAllLines(path, content);
        }

        public bool CheckExists(string fileName)
        {
            return File.Exists(fileName);
        }

        public string GetFileName(string filePath)
        {
            return Path.GetFileName(filePath);
        }

        public string GetFileNameWithoutExtension(string filePath)
        {
            return Path.GetFileNameWithoutExtension(filePath);
        }

        /// <summary>
        /// The counter starts at 2 and goes up until the candidate path does not exist; the
        /// original path itself is never checked. Example: for "C:\docs\report.txt", if "report
        /// (2).txt" exists but "report (3).txt" does not, the result is "C:\docs\report (3).txt".
        /// The returned name is only checked, not created.
        /// </summary>
        public string GetAlternativeFileName(string filePath)
        {
            string fileName = GetFileNameWithoutExtension(filePath);

            string baseName = Path.Combine(GetDirectoryName(filePath), fileName);
            string extension = Path.GetExtension(filePath);

            int counter = 2;
            string alternateName = string.Format(AlternativeFileNameFormat, baseName, counter, extension);
            while (File.Exists(alternateName))
            {
                counter++;
                alternateName = string.Format(AlternativeFileNameFormat, baseName, counter, extension);
            }

            return alternateName;
        }

        public FileInfo FindFile(string fileName, DirectoryInfo currentDirectory, DirectoryTraversalType traversalType)
        {
            // ParentsRoot searches the start directory and then each ancestor in turn. It returns
            // the nearest match, or null if none is found.
            if (traversalType == DirectoryTraversalType.ParentsRoot)
            {
                return this.FindFilePathInParentsRoot(fileName, currentDirectory);
            }

            throw new NotImplementedException();
        }

        public void Copy(string sourceFileName, string destinationFileName)
        {
            File.Copy(sourceFileName, destinationFileName);
        }

        public void Copy(string sourceFileName, string destinationFileName, bool overwrite)
        {
            File.Copy(sourceFileName, destinationFileName, overwrite);
        }

        public bool CheckDirectoryExists(string directoryName)
        {
            return Directory.Exists(directoryName);
        }

        public DirectoryInfo CreateDirectory(string directoryName)
        {
            return Directory.CreateDirectory(directoryName);
        }

        public FileStream CreateFile(string fileName)
        {
            return File.Create(fileName);
        }

        public StreamWriter CreateTextFile(string fileName)
        {
            return File.CreateText(fileName);
        }

        /// <summary>
        /// When append is true, text is added to the end of an existing file. When it is false, the
        /// file is replaced. In both cases a missing file is created.
        /// </summary>
        public void WriteTextToFile(string path, string content, bool append, Encoding encoding)
        {
            using (StreamWriter streamWriter = new StreamWriter(path, append, encoding))
            {
                streamWriter.Write(content);
            }
        }

        public void DeleteFile(string filePath)
        {
            File.Delete(filePath);
        }

        public string[] GetDirectoryFiles(string directoryPath)
        {
            return Directory.GetFiles(directoryPath);
        }

        public string[] GetDirectoryFiles(string directoryPath, string pattern)
        {
            return Directory.GetFiles(directoryPath, pattern);
        }

        public string[] GetDirectoryFiles(string directoryPath, string pattern, SearchOption searchOption)
        {
            return Directory.GetFiles(directoryPath, pattern, searchOption);
        }

        public FileInfo[] GetDirectoryFileInfos(string directoryPath, string pattern)
        {
            // Only the top directory is searched. Each matching path is wrapped in a FileInfo.
            return Directory.GetFiles(directoryPath, pattern).Select(f => new FileInfo(f)).ToArray();
        }

        public FileInfo[] GetDirectoryFileInfos(string directoryPath, string pattern, SearchOption searchOption)
        {
            return Directory.GetFiles(directoryPath, pattern, searchOption).Select(f => new FileInfo(f)).ToArray();
        }

        public void SetFileAttributes(string filePath, FileAttributes attributes)
        {
            File.SetAttributes(filePath, attributes);
        }

        public string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        public string CombinePath(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }

        public string GetPathRoot(string path)
        {
            return Path.GetPathRoot(path);
        }

        /// <summary>
        /// An empty file with a random name is created in the temp directory and closed
        /// immediately, so the returned path already exists on disk.
        /// </summary>
        public string GetTempFileName()
        {
            var fileName = Path.GetRandomFileName();
            using (var filestream = new FileInfo(this.CombinePath(Path.GetTempPath(), fileName)).Open(FileMode.Create))
            {
                return filestream.Name;
            }
        }

        public string[] GetDirectories(string directoryPath)
        {
            return Directory.GetDirectories(directoryPath);
        }

        public string[] GetDirectories(string directoryPath, string pattern, SearchOption searchOption)
        {
            return Directory.GetDirectories(directoryPath, pattern, searchOption);
        }

        public DirectoryInfo[] GetDirectories(DirectoryInfo directoryInfo)
        {
            return directoryInfo.GetDirectories();
        }

        public DirectoryInfo GetParentDirectory(string path)
        {
            return Directory.GetParent(path);
        }

        /// <summary>
        /// Returns the immediate subdirectories minus those that match excludePattern. Example:
        /// with subdirectories bin, obj and src and the pattern "obj", the result is bin and src.
        /// </summary>
        public string[] GetDirectories(string directoryPath, string excludePattern)
        {
            var directories = Directory.GetDirectories(directoryPath);
            var excludedDirectories = Directory.GetDirectories(directoryPath, excludePattern);

            return directories.Except(excludedDirectories).ToArray();
        }

        public IEnumerable<string> ReadAllLines(string path)
        {
            return File.ReadAllLines(path);
        }

        public string ReadAllText(string filePath)
        {
            return File.ReadAllText(filePath);
        }

        public string ReadAllText(string filePath, Encoding encoding)
        {
            return File.ReadAllText(filePath, encoding);
        }

        /// <summary>
        /// Always writes UTF-8; with Encoding.UTF8, File.WriteAllText also writes the byte order
        /// mark.
        /// </summary>
        public void WriteAllText(string filePath, string content)
        {
            File.WriteAllText(filePath, content, Encoding.UTF8);
        }

        public void WriteAllText(string path, string contents, Encoding encoding)
        {
            File.WriteAllText(path, contents, encoding);
        }

        /// <summary>
        /// The attributes are read outside any try block, so a missing file throws instead of
        /// returning a result. The file counts as locked if its read-only flag cannot be cleared,
        /// or if an exclusive read-write open fails with IOException. Other exceptions from the
        /// open, such as UnauthorizedAccessException, reach the caller.
        /// </summary>
        public bool CheckIsLocked(string filePath)
        {
            FileAttributes attributes = File.GetAttributes(filePath);

            try
            {
                // Remove the read-only attribute.
                FileAttributes modified = attributes & ~FileAttributes.ReadOnly;
                // A read-only file would make the read-write open below fail even when no one
                // holds it, so the flag is cleared first.
                File.SetAttributes(filePath, modified);
            }
            catch (Exception)
            {
                return true;
            }

            try
            {
                // FileShare.None makes this open succeed only if no other handle to the file is
                // open.
                using (File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                // Runs on every path through the try, including after return false, so the
                // original attributes, read-only included, are put back.
                File.SetAttributes(filePath, attributes);
            }
        }

        public AssemblyName GetAssemblyNameFromPath(string path)
        {
            return AssemblyName.GetAssemblyName(path);
        }

        public IFileVersionInfoWrap GetVersionInfo(string filePath)
        {
            return new FileVersionInfoWrap(filePath);
        }

        public DateTime GetModifiedDate(string filePath)
        {
            return File.GetLastWriteTime(filePath);
        }

        /// <summary>
        /// With recursive false, Directory.Delete fails on a directory that is not empty.
        /// </summary>
        public void DeleteDirectory(string directoryToRemove, bool recursive = false)
        {
            Directory.Delete(directoryToRemove, recursive);
        }

        /// <summary>
        /// Any failure to change the attributes is swallowed. GetAttributes is outside the try,
        /// however, so a missing file still throws.
        /// </summary>
        public void TryRemoveReadOnlyAttributes(string targetFilePath)
        {
            FileAttributes attributes = File.GetAttributes(targetFilePath);

            try
            {
                // Remove the read-only attribute.
                FileAttributes modified = attributes & ~FileAttributes.ReadOnly;
                File.SetAttributes(targetFilePath, modified);
            }
            catch (Exception)
            {
            }
        }

        public void CopyDirectoryRecursive(string sourceDirectory, string destinationDirectory)
        {
            this.CopyDirectoryRecursive(new DirectoryInfo(sourceDirectory), new DirectoryInfo(destinationDirectory));
        }

        /// <summary>
        /// Subdirectories are copied first, depth-first, and then the files of this level. Existing
        /// files in the target are overwritten and extra ones are left in place, so the copy merges
        /// into the target. Example: source A holding x.txt and folder B with y.txt produces
        /// target/B/y.txt, then target/x.txt.
        /// </summary>
        private void CopyDirectoryRecursive(DirectoryInfo source, DirectoryInfo target)
        {
            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo directoryInfo in source.GetDirectories())
            {
                DirectoryInfo nextTargetSubDir =
                    target.CreateSubdirectory(directoryInfo.Name);
                this.CopyDirectoryRecursive(directoryInfo, nextTargetSubDir);
            }

            // Ensures the target exists before files are copied into it, even when the source has
            // no subdirectories.
            Directory.CreateDirectory(target.FullName);

            // Copy all the files.
            foreach (FileInfo fi in source.GetFiles())
            {
                string temppath = Path.Combine(target.FullName, fi.Name);
                fi.CopyTo(temppath, true);
            }
        }

        /// <summary>
        /// Recursion stops when Parent returns null, past the root of the drive. Only the files
        /// directly in each directory are examined.
        /// </summary>
        private FileInfo FindFilePathInParentsRoot(string fileName, DirectoryInfo currentDirectory)
        {
            if (currentDirectory == null)
            {
                return null;
            }

            // The == comparison is ordinal and case-sensitive, so "Readme.txt" does not match
            // "README.txt", even on a file system that ignores case.
            var visualStudioFile = currentDirectory.GetFiles().FirstOrDefault(f => f.Name == fileName);
            if (visualStudioFile != null)
            {
                return visualStudioFile;
            }

            return this.FindFilePathInParentsRoot(fileName, currentDirectory.Parent);
        }
    }
}
