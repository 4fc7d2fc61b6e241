/*
 * Compares a registry value read from the machine with an expected value, either as a
 * case-insensitive exact match or as a minimum, trying a version comparison first and a
 * whole-number comparison second.
 */
using System;

namespace Telerik.CommonInstaller.Detection.Helpers
{
    internal class RegistryValueDetector
    {
        private static IVersionOperator versionOperator = new VersionOperator();

        /// <summary>
        /// A missing actual value never matches, while an empty expected value accepts any
        /// non-empty actual value.
        /// </summary>
        public static bool DetectExpectedValue(string expected, string actual)
        {
            if (string.IsNullOrEmpty(actual))
            {
                return false;
            }

            if (string.IsNullOrEmpty(expected))
            {
                return true;
            }

            return string.Equals(expected, actual, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Minimum "v2.1" and actual "2.10" both parse as versions, and 2.10 &gt;= 2.1 passes. "5"
        /// and "12" fail version parsing because a single number is not a valid Version, so the
        /// integer fallback gives 12 &gt;= 5. Mixed forms such as "2.1" against "3" return false.
        /// </summary>
        public static bool DetectGreaterOrEqualValue(string minimalExpected, string actual)
        {
            if (TryParseVersions(minimalExpected, actual, out var minimalVersion, out var actualVersion))
            {
                return actualVersion.CompareTo(minimalVersion) >= 0;
            }

            if (!int.TryParse(minimalExpected, out var expectedIntegerValue))
            {
                return false;
            }

            if (!int.TryParse(actual, out var actualIntegerValue))
            {
                return false;
            }

            return actualIntegerValue >= expectedIntegerValue;
        }

        private static bool TryParseVersions(string minimal, string actual, out Version minimalVersion, out Version actualVersion)
        {
            minimalVersion = null;
            actualVersion = null;

            // remove all leading v-s as a preparation for semantic version detection
            minimal = minimal.TrimStart('v');
            actual = actual.TrimStart('v');

            if (versionOperator.TryParse(minimal, out minimalVersion) && versionOperator.TryParse(actual, out actualVersion))
            {
                return true;
            }

            return false;
        }
    }
}
