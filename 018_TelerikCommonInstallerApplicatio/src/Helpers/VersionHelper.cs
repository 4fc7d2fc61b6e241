/*
 * Parses a version string without letting exceptions escape.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    using System;

    public class VersionHelper
    {
        public static bool TryParse(string versionAsString, out Version version)
        {
            version = null;

            try
            {
                version = new Version(versionAsString);

                return true;
            }
            catch
            {
                // Any exception, including one for null or malformed input, yields false with
                // version left null.
                return false;
            }
        }
    }
}
