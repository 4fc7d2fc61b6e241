/*
 * Accepts a path only if it is non-empty, Path.GetFullPath can parse it, it is rooted, and its
 * root directory exists. If anything follows the last colon, that next character must be a
 * backslash.
 */
using System.IO;
using System.Linq;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class PathValidator
    {
        public static bool IsPathValid(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            try
            {
                Path.GetFullPath(path);
            }
            catch (System.Exception)
            {
                return false;
            }

            if (!Path.IsPathRooted(path))
            {
                return false;
            }

            if (!Directory.Exists(Path.GetPathRoot(path)))
            {
                return false;
            }

            // "C:\Tools" passes because a backslash follows the colon. "C:Tools" is rooted but
            // fails this check. "C:" has nothing after its colon and passes.
            if (path.Contains(':') && path.LastIndexOf(':') < (path.Length - 1))
            {
                return path[path.LastIndexOf(':') + 1] == '\\';
            }

            return true;
        }
    }
}
