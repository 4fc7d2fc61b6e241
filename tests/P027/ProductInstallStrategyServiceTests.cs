/*
 * Looks up install strategies from the ProductInstallStrategyService singleton for a product code
 * listed in its XML and for one that is not listed.
 */
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.ProductInfoService;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P027
{
    public class ProductInstallStrategyServiceTests
    {
        [Fact]
        public void StrategyIsReadFromTheXmlAndDefaultsForAnUnlistedProduct()
        {
            var listed = (InstallStrategy)ProductInstallStrategyService.Instance.GetProductInstallStrategy("00000000-0000-0000-0000-000000000000");
            var unlisted = (InstallStrategy)ProductInstallStrategyService.Instance.GetProductInstallStrategy("{0000}");

            Assert.Equal("InstallAll", listed.PackagePolicyString);
            Assert.Null(unlisted.PackagePolicyString);
            Assert.Equal("{0000}", unlisted.ProductCode);
            // An unlisted code gets a strategy that carries the code, has no policy string and
            // still reads as InstallAll.
            Assert.Equal(PackagePolicy.InstallAll, unlisted.PackagePolicy);
        }
    }
}
