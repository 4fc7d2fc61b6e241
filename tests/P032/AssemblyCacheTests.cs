using System.Linq;
using System.Reflection;
using Telerik.CommonInstaller.SystemWrappers.GlobalAssemblyCache;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P032
{
    public class AssemblyCacheTests
    {
        [Fact]
        public void GacEntriesNameTheFrameworkAssemblies()
        {
            string systemAssembly = typeof(System.Uri).Assembly.GetName().ToString();

            Assert.Contains(new AssemblyCache().AllGacEntries, entry => string.Compare(entry.ToString(), systemAssembly, true) == 0);
        }
    }
}
