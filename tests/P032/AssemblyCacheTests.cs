/*
 * Checks that the cache search finds the assembly that holds System.Uri under its own version, and
 * does not find it once only the version is changed.
 */
using System.Reflection;
using Telerik.CommonInstaller.Detection.Helpers;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P032
{
    public class AssemblyCacheTests
    {
        // Through 022's GacSearcher, which compares each cache entry with the assembly's full name.
        [Fact]
        public void AnAssemblyIsFoundInTheCacheOnlyUnderItsOwnVersion()
        {
            AssemblyName systemAssembly = typeof(System.Uri).Assembly.GetName();
            // Building from the full name keeps the name, culture and public key token, so the
            // second assertion depends on the version alone.
            var otherVersion = new AssemblyName(systemAssembly.FullName) { Version = new System.Version(99, 0, 0, 0) };

            Assert.True(new GacSearcher().IsPresent(systemAssembly));
            Assert.False(new GacSearcher().IsPresent(otherVersion));
        }
    }
}
