/*
 * Checks the preview page view model for one install action and for one uninstall action.
 * CreatePage builds each page over an InstallProducts fixture, which supplies the products, the
 * package estimation retriever and the disk space helper. The install case traces the size
 * estimates and the licence hint. The uninstall case checks that nothing is downloaded and that no
 * licence is asked for.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P024
{
    // The preview of the chosen actions: their size estimates, and the licence an installation needs
    // accepted before the next step.
    [Collection(ServicesStandIn.Collection)]
    public class ProductsPreviewPageTests
    {
        [Fact]
        public void AnInstallShowsItsEstimatesAndWaitsForTheLicence()
        {
            using (var products = new InstallProducts())
            {
                var page = CreatePage(products, new InstallAction(products.Product("Available", false)));

                // Only the product package and the runtime package are downloaded, so the install
                // pulls in the runtime with the product.
                Assert.Equal(InstallProducts.PackageSizeMB + InstallProducts.RuntimeSizeMB, page.DownloadEstimation);
                // Each of the two packages counts twice here, once at its installed size and once
                // at its package size.
                Assert.Equal(InstallProducts.InstallSizeMB + InstallProducts.PackageSizeMB + InstallProducts.RuntimeInstallSizeMB + InstallProducts.RuntimeSizeMB, page.InstallEstimation);
                Assert.Equal(page.DownloadEstimation + page.InstallEstimation, page.TotalEstimation);
                // The runtime the product needs is listed before the product itself.
                Assert.Equal(new[] { "Runtime", "Available" }, page.EstimationDetailsViewModel.Packages.Select(p => p.Name));
                Assert.True(page.ShouldShowLicenseAgreementHint);

                // Accepting the licence is the only change made before the hint goes away.
                page.LicenseAgreementAccepted = true;

                Assert.False(page.ShouldShowLicenseAgreementHint);
            }
        }

        [Fact]
        public void AnUninstallNeedsNoLicenceAndDownloadsNothing()
        {
            using (var products = new InstallProducts())
            {
                var page = CreatePage(products, new UninstallAction(products.Product("Installed", true)));

                // An uninstall shows neither the licence agreement nor its hint.
                Assert.False(page.ShouldShowLicenseAgreement);
                Assert.False(page.ShouldShowLicenseAgreementHint);
                Assert.False(page.ShouldShowDownloadEstimation);
                // With nothing downloaded and no install size, the total stays at 0.
                Assert.Equal(0, page.TotalEstimation);
            }
        }

        private static ProductsPreviewPageViewModel CreatePage(InstallProducts products, InstallActionBase action)
        {
            var page = new ProductsPreviewPageViewModel(new List<InstallActionBase> { action }, new NavigationEventArgs(NavigationAction.Back),
                new NavigationEventArgs(NavigationAction.Authenticate), "Next", new Dictionary<string, string>());
            // The estimates read by the tests come from the retriever and helper passed here,
            // after the page is constructed.
            page.Setup(null, products.PackageEstimationRetriever, products.DiskSpaceEstimationHelper);
            return page;
        }
    }
}
