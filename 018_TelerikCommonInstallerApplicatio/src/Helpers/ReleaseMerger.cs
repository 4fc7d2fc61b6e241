/*
 * Combines purchased and public releases into one sequence. Purchased releases come first, and any
 * public release that ReleaseEqualityComparer finds equal to one already yielded is dropped.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Comparers;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public static class ReleaseMerger
    {
        public static IEnumerable<Release> Merge(IEnumerable<Release> publicReleases,
                                                 IEnumerable<Release> purchasedReleases)
        {
            // Union runs lazily, so each enumeration of the result redoes the comparison against
            // the source sequences.
            var distinctReleases = purchasedReleases.Union(publicReleases, new ReleaseEqualityComparer());
            return distinctReleases;
        }
    }
}
