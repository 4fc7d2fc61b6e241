/*
 * Turns an absolute path or file URI into its local path using System.Uri.
 */
using System;

namespace Telerik.IO.FileSystem
{
    public class PathNormalizer
    {
        public static string NormalizeLocalPath(string fullSourcePath)
        {
            // Relative or malformed input throws UriFormatException; null throws
            // ArgumentNullException.
            Uri uriSource = new Uri(fullSourcePath);
            return uriSource.LocalPath;
        }
    }
}
