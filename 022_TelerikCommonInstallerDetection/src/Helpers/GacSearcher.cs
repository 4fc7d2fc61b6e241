/*
 * Checks whether an assembly is registered in the global assembly cache by scanning every cache
 * entry that AssemblyCache reports.
 */
using Telerik.CommonInstaller.SystemWrappers.GlobalAssemblyCache;

using System.Reflection;

namespace Telerik.CommonInstaller.Detection.Helpers
{
    public class GacSearcher
    {
        private AssemblyCache assemblyCacheOperator;

        public GacSearcher()
        {
            this.assemblyCacheOperator = new AssemblyCache();
        }

        public GacSearcher(AssemblyCache assemblyCacheOperator)
        {
            this.assemblyCacheOperator = assemblyCacheOperator;
        }

        public virtual bool IsPresent(AssemblyName assemblyName)
        {
            foreach (var gacEntry in this.assemblyCacheOperator.AllGacEntries)
            {
                // Matches when the entry's string form equals the assembly's display name,
                // ignoring case, so every part the display name carries must agree as text; the
                // scan stops at the first hit.
                if (string.Compare(gacEntry.ToString(), assemblyName.ToString(), true) == 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
