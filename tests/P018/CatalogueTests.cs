using System;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.Tests.P025;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;
using Release = Telerik.CommonInstaller.Tests.P018.Catalogue.Release;

namespace Telerik.CommonInstaller.Tests.P018
{
    // The product catalogue of the control panel (public and purchased releases merged, skipped and nightly releases
    // left out) and of the web installer (the first public release of each product), each version's state detected.
    [Collection(ServicesStandIn.Collection)]
    public class CatalogueTests
    {
        [Fact]
        public void TheControlPanelMergesPublicAndPurchasedReleasesTheWebInstallerOffersPublicOnes()
        {
            using (new WindowsInstallerStandIn())
            {
                var grid2 = new Release("GRID", "2.0.0", "Free", new DateTime(2024, 6, 1));
                // Sharing grid2's upgrade code makes this an older version of the same GRID
                // product, and Installed() makes it the one version expected to be FullyInstalled.
                var grid1 = new Release("GRID", "1.0.0", "Free", new DateTime(2024, 1, 1), upgradeCode: grid2.UpgradeCode).Installed();
                // The beta shares the upgrade code and is expected in the control panel as 3.0.0,
                // and as its latest version; the nightly 3.1.0 and the skipped 2.5.0 are expected
                // to be absent.
                var gridBeta = new Release("GRID", "3.0.0", "Free", new DateTime(2024, 9, 1), "Beta", grid2.UpgradeCode);
                var gridNightly = new Release("GRID", "3.1.0", "Free", new DateTime(2024, 9, 2), "Nightly", grid2.UpgradeCode);
                var gridSkipped = new Release("GRID", "2.5.0", "Free", new DateTime(2024, 8, 1), upgradeCode: grid2.UpgradeCode) { Skipped = true };
                var chartsTrial = new Release("CHARTS", "5.0.0", "Trial", new DateTime(2024, 5, 1));
                var chartsPurchased = new Release("CHARTS", "5.0.0", "Purchase", new DateTime(2024, 5, 1));
                // MAPS exists only as a Purchase release and is expected to be missing from the
                // control panel, while CHARTS, named in Write's first argument, keeps both its
                // licences.
                var maps = new Release("MAPS", "1.0.0", "Purchase", new DateTime(2024, 5, 1));
                Catalogue.Write(new[] { "CHARTS" }, grid2, grid1, gridBeta, gridNightly, gridSkipped, chartsTrial, chartsPurchased, maps);
                // The sign-in must succeed before the session starts, or the control panel would
                // not have the user's purchases to merge.
                Assert.True(ServicesStandIn.RuntimeServiceClient.SetCurrentUser(Catalogue.Email, Catalogue.Password));
                SessionService.Instance.StartSession(Catalogue.Collection);

                ProductCollection controlPanel = ProductService.Instance.GetControlPanelProductCollection();

                Assert.Equal(new[] { "CHARTS", "GRID" }, controlPanel.Products.Select(p => p.Code).OrderBy(c => c));
                var grid = controlPanel.Products.Single(p => p.Code == "GRID").Versions.ToDictionary(v => v.Version);
                Assert.Equal(new[] { "1.0.0", "2.0.0", "3.0.0" }, grid.Keys.OrderBy(v => v));
                Assert.Equal(ProductInstallationState.FullyInstalled, grid["1.0.0"].ProductInstallationState);
                Assert.Equal(ProductInstallationState.NotInstalled, grid["2.0.0"].ProductInstallationState);
                Assert.Equal("3.0.0", controlPanel.Products.Single(p => p.Code == "GRID").LatestVersion.Version);
                // The same CHARTS version is listed once per licence type, so two versions are
                // expected here.
                Assert.Equal(new[] { "Purchase", "Trial" },
                    controlPanel.Products.Single(p => p.Code == "CHARTS").Versions.Select(v => v.LicenseType.ToString()).OrderBy(l => l));

                ProductCollection webInstaller = ProductService.Instance.GetProductCollection(Catalogue.Collection);

                Assert.Equal("All products", webInstaller.Title);
                Assert.Equal("welcome", webInstaller.ActivationEmailTemplate);
                // Expected in catalogue order, not sorted: GRID gets 2.0.0 rather than the later
                // beta, and CHARTS gets the trial rather than the purchase.
                Assert.Equal(new[] { "GRID 2.0.0 Free", "CHARTS 5.0.0 Trial" },
                    webInstaller.Products.Select(p => p.Code + " " + p.LatestVersion.Version + " " + p.LatestVersion.LicenseType));
            }
        }
    }
}
