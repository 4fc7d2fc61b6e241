/*
 * Decides whether a string is usable as an absolute path on this machine. It rejects null or empty
 * strings, characters reported by Path.GetInvalidPathChars, wildcard and redirection characters,
 * and paths that are not rooted. Rooted paths pass if they are UNC paths or if their root matches
 * one of the configured drives. Length is checked separately by PathLengthConforms against a limit
 * that defaults to 260 characters.
 */
using System;
using System.Linq;

namespace Telerik.IO.FileSystem
{
    public interface IPathValidator
    {
        bool IsPathValid(string path);

        bool PathLengthConforms(string path);
    }

    public class PathValidator : IPathValidator
    {
        private const int MaxWindowsPathLength = 260;

        /// <summary>
        /// These are rejected in addition to the characters Path.GetInvalidPathChars returns.
        /// </summary>
        private static readonly char[] InvalidPathChars = new[] { '?', '*', '<', '>', '"', '|' };

        private readonly int maxPathLength;

        private readonly string[] drives;

        /// <summary>
        /// The drive list is taken once, when the object is built, so drives mounted later are not
        /// recognised.
        /// </summary>
        public PathValidator() :
            this(MaxWindowsPathLength, Environment.GetLogicalDrives())
        {
        }

        public PathValidator(int maxPathLength, string[] drives)
        {
            this.maxPathLength = maxPathLength;
            this.drives = drives;
        }

        public bool IsPathValid(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            char[] invalidChars = System.IO.Path.GetInvalidPathChars();
            if (path.IndexOfAny(invalidChars) >= 0)
            {
                return false;
            }

            if (path.IndexOfAny(InvalidPathChars) >= 0)
            {
                return false;
            }

            try
            {
                if (System.IO.Path.IsPathRooted(path))
                {
                    if (this.IsValidUncPath(path))
                    {
                        return true;
                    }

                    string pathRoot = System.IO.Path.GetPathRoot(path);

                    // The comparison ignores case, so "c:\" matches "C:\". "C:foo" is rooted but
                    // has the root "C:", which matches no entry, so it is rejected.
                    bool drivePathIsValid = this.drives.Contains(pathRoot, StringComparer.InvariantCultureIgnoreCase);
                    return drivePathIsValid;
                }

                // Relative paths are always invalid.
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (System.IO.PathTooLongException)
            {
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
        }

        public bool PathLengthConforms(string path)
        {
            // The test is strictly less than, so with the default limit a 260-character path
            // fails.
            return path.Length < this.maxPathLength;
        }

        private bool IsValidUncPath(string path)
        {
            try
            {
                // For example, "\\server\share\x" parses as a UNC URI, while a drive path parses
                // with IsUnc false. A string that cannot be parsed counts as not UNC.
                var uriPath = new Uri(path);
                return uriPath.IsUnc;
            }
            catch
            {
                return false;
            }
        }
    }
}
