/*
 * Decides when two Release objects count as the same release, for sets, dictionaries and LINQ
 * operators that take an IEqualityComparer. Equals and GetHashCode read the same six values:
 * version title, semantic version, product code, release type, development stage and download
 * type. ReleaseId, DownloadOptionId, ReleaseDate and Files are ignored, so records that differ
 * only in those collapse into one.
 */
using System;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.DataModels.Comparers
{
    public class ReleaseEqualityComparer : IEqualityComparer<Release>
    {
        /// <summary>
        /// Compares the fields in a fixed order and returns false at the first mismatch. The string
        /// fields compare by value, so null and "" are unequal.
        /// </summary>
        public bool Equals(Release x, Release y)
        {           
            if (x.Version.Title != y.Version.Title)
                return false;

            if (x.Version.SemVer != y.Version.SemVer)
                return false;

            if (x.ProductCode != y.ProductCode)
                return false;

            if (x.ReleaseType != y.ReleaseType)
                return false;

            if (x.DevelopmentStage != y.DevelopmentStage)
                return false;

            if (x.DownloadType != y.DownloadType)
                return false;

            return true;
        }

        public int GetHashCode(Release release)
        {
            // A null value hashes like an empty string. Null and "" therefore share a bucket even
            // though Equals keeps them apart, which is allowed because only equal objects must
            // hash alike.
            var hCode1 = release.Version.Title == null ? string.Empty.GetHashCode() : release.Version.Title.GetHashCode();
            var hCode2 = release.Version.SemVer == null ? string.Empty.GetHashCode() : release.Version.SemVer.GetHashCode();
            var hCode3 = release.ProductCode == null ? string.Empty.GetHashCode() : release.ProductCode.GetHashCode();
            var hCode4 = release.ReleaseType == null ? string.Empty.GetHashCode() : release.ReleaseType.GetHashCode();
            var hCode5 = release.DevelopmentStage == null ? string.Empty.GetHashCode() : release.DevelopmentStage.GetHashCode();
            var hCode6 = release.DownloadType.GetHashCode();
            // XOR of the same six fields that Equals checks, so any two equal releases always
            // produce the same hash.
            var hCode = (hCode1 ^ hCode2 ^ hCode3 ^ hCode4 ^ hCode5 ^ hCode6);

            return hCode.GetHashCode();
        }
    }
}
