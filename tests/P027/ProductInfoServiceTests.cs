using System.Linq;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.ProductInfoService;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P027
{
    // The service reads its files from a fixed address; the process's default web proxy (ServicesStandIn)
    // takes those requests to the stand-in, which serves them from its data folder.
    [Collection(ServicesStandIn.Collection)]
    public class ProductInfoServiceTests
    {
        private const string Folder = "resources/installer/ReleaseV6/";

        [Fact]
        public void TheInstallerConfigurationIsLoadedAndLinked()
        {
            // The package names its installer through InstallerRef msi, which matches the Msi
            // element's Id, and that link is how the Installer name asserted below is reached.
            ServicesStandIn.Write(Folder + "InstallerInfoRepository.xml",
                "<InstallerInfoRepository><Prerequisites/><RetryCount>4</RetryCount><AdditionalSoftwareList/>" +
                "<Packages><Package Id=\"pkg\" InstallerRef=\"msi\"/></Packages>" +
                "<Installers><Msi Id=\"msi\" Name=\"Product\" ProductCode=\"6f3c1d0e-1111-4a7e-9a51-0d3c5c1d2e01\"/></Installers>" +
                "<InputFields/><PostInstallActions/><Detections/><GlobalFeatures/><InstallerTimeEstimates/></InstallerInfoRepository>");

            InstallerInfoRepository repository = ProductInfoService.ProductInfoService.Instance.BaseInstallerInfoRepository;

            Assert.Equal(4, repository.RetryCount);
            Assert.Equal("Product", repository.InstallPackages.Single().Installer.Name);
        }

        [Fact]
        public void AFailedLoadIsRetriedWhenTheHandlerAsks()
        {
            // Deleting the file first makes sure the first load fails, so the handler runs.
            ServicesStandIn.Delete(Folder + "ControlPanelValidationVersions.xml");
            int failures = 0;
            System.EventHandler<ErrorEventArgs> handler = (sender, e) =>
            {
                failures++;
                // The handler restores the file before asking for a retry, so the second attempt
                // succeeds and failures stays at 1.
                ServicesStandIn.Write(Folder + "ControlPanelValidationVersions.xml", "<ControlPanelValidationVersions MinVersion=\"2.1\" LatestVersion=\"2.5.3\"/>");
                e.ShouldRetry = true;
            };
            ProductInfoService.ProductInfoService.Instance.ErrorOccurred += handler;
            try
            {
                Assert.Equal(new System.Version(2, 5, 3), ProductInfoService.ProductInfoService.Instance.ControlPanelValidationVersions.LatestVersion);
                Assert.Equal(1, failures);
            }
            finally
            {
                // Removing the handler in finally keeps it from reviving files for later tests
                // that use the shared singleton.
                ProductInfoService.ProductInfoService.Instance.ErrorOccurred -= handler;
            }
        }

        [Fact]
        public void AFailedLoadWithoutRetryIsAConnectivityError()
        {
            ServicesStandIn.Delete(Folder + "ValidationVersion.xml");

            // The file is deleted and no handler asks for a retry, so the first failed load is
            // thrown as a connectivity exception.
            Assert.Throws<ProductInfoServiceConnectivityException>(() => ProductInfoService.ProductInfoService.Instance.WebInstallerValidationVersion);
        }
    }
}
