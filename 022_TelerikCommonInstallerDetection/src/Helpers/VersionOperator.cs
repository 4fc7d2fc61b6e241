/*
 * Parses strings into System.Version and picks the highest from a list, treating any prerelease
 * suffix after a hyphen as absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.CommonInstaller.Detection.Helpers
{
    internal class VersionOperator : IVersionOperator
    {
        /// <summary>
        /// Values that fail parsing are dropped, and null is returned when none are left.
        /// </summary>
        public Version GetLatestSemanticVersion(IList<string> versions) =>
            ProcessSemanticVersions(versions)
            .OrderBy(x => x)
            .LastOrDefault();

        public bool TryParse(string input, out Version result)
        {
            result = null;

            // Any constructor failure, such as null, fewer than two parts, or non-numeric or
            // out-of-range parts, is swallowed and reported as false with a null result.
            try
            {
                result = new Version(input);
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        private IEnumerable<Version> ProcessSemanticVersions(IList<string> versions)
        {
            foreach (var value in versions)
            {
                var v = value;
                if (v.Contains("-"))
                {
                    // Cuts at the first hyphen, so "1.2.3-beta" becomes "1.2.3" and ranks equal to
                    // the release.
                    v = v.Substring(0, v.IndexOf("-"));
                }

                var valid = TryParse(v, out var version);
                if (valid)
                {
                    yield return version;
                }
            }
        }
    }
}
