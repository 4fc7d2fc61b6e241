/*
 * Checks the two release comparers on releases that differ only in download type or SemVer. The
 * ordering comparer ranks Free below Trial below Purchase, and the equality comparer treats
 * releases as equal only when version, product code and download type all match.
 */
using System.Linq;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Comparers;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P021
{
    public class ReleaseComparerTests
    {
        /// <summary>
        /// Every release shares the product code and title, so only the download type and SemVer
        /// vary between the releases a test compares.
        /// </summary>
        private static Release Release(DownloadType downloadType, string semVer = "2024.1.130")
        {
            return new Release { ProductCode = "SAMPLE", DownloadType = downloadType, Version = new FileVersion { SemVer = semVer, Title = "Q1 2024" } };
        }

        [Fact]
        public void PurchaseRanksAboveTrialAboveFree()
        {
            var releases = new[] { Release(DownloadType.Purchase), Release(DownloadType.Free), Release(DownloadType.Trial), Release(DownloadType.Free) };

            var ordered = releases.OrderBy(r => r, new ReleaseComparer()).Select(r => r.DownloadType).ToArray();

            Assert.Equal(new[] { DownloadType.Free, DownloadType.Free, DownloadType.Trial, DownloadType.Purchase }, ordered);
        }

        [Fact]
        public void ReleasesAreTheSameOnlyWhenVersionProductAndDownloadTypeMatch()
        {
            var purchased = Release(DownloadType.Purchase);
            var samePublic = Release(DownloadType.Purchase);
            var others = new[] { Release(DownloadType.Free), Release(DownloadType.Purchase, "2024.1.131") };

            // Union keeps the first of equal elements, so samePublic is dropped in favour of
            // purchased; the Free release and the 2024.1.131 release each differ in one field and
            // stay.
            var merged = new[] { purchased }.Union(new[] { samePublic }.Concat(others), new ReleaseEqualityComparer()).ToArray();

            Assert.Equal(new[] { purchased, others[0], others[1] }, merged);
        }
    }
}
