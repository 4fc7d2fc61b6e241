/*
 * Installs a package written by WindowsInstallerStandIn through the WindowsInstaller wrapper. It
 * then reads the product back by product code, by upgrade code and for each feature. Finally it
 * uninstalls the product and checks that every one of those lookups reports it gone.
 */
using System;
using System.IO;
using System.Linq;
using Telerik.CommonInstaller.MsiWrappers.WindowsInstaller;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P025
{
    public class WindowsInstallerTests
    {
        private const string ProductCode = "{6F1B2C3D-0A4E-4B5F-8C6D-7E8F9A0B1C2D}";
        private const string UpgradeCode = "{0D1C2B3A-4F5E-4D6C-8B7A-9F8E7D6C5B4A}";

        [Fact]
        public void InstalledProductIsDetectedWithItsFeaturesUntilUninstalled()
        {
            using (var standIn = new WindowsInstallerStandIn())
            {
                var installer = new WindowsInstaller();
                // ADDLOCAL=Core installs only Core of the two features the package lists, which is
                // why Docs reads as not installed below.
                installer.InstallProduct(standIn.WritePackage(ProductCode, UpgradeCode, "Suite", "2.1.5", "Core,Docs"), "ADDLOCAL=Core");

                var product = installer.GetProduct(ProductCode);
                Assert.True(product.IsInstalled);
                Assert.Equal("Suite", product.ProductName);
                // The text version 2.1.5 comes back as a three-part Version.
                Assert.Equal(new Version(2, 1, 5), product.ProductVersion);
                Assert.Equal(Path.Combine(standIn.Folder, "Suite"), product.InstallLocation);
                // The upgrade code lookup finds exactly this product, and the product code is
                // compared as a Guid rather than as the braced string.
                Assert.Equal(new Guid(ProductCode), installer.GetRelatedProducts(UpgradeCode).Single().ProductCode);
                Assert.True(installer.GetFeature("Core", ProductCode).IsInstalled);
                Assert.False(installer.GetFeature("Docs", ProductCode).IsInstalled);

                installer.UninstallProduct(ProductCode, string.Empty);

                Assert.False(installer.GetProduct(ProductCode).IsInstalled);
                Assert.Empty(installer.GetRelatedProducts(UpgradeCode));
                // After the uninstall, a feature that had been installed reads as not installed as
                // well.
                Assert.False(installer.GetFeature("Core", ProductCode).IsInstalled);
            }
        }
    }
}
