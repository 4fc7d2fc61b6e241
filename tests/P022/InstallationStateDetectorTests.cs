/*
 * Drives InstallationStateDetector over detection trees built from registry values, file versions,
 * OS versions and MSI product registrations. The first test writes real values under one HKLM key
 * in the 64-bit view and checks how And, Or and Not combine their children's results. The second
 * installs two packages that share an upgrade code through WindowsInstallerStandIn and queries
 * them by product code, upgrade code and minimal version. The class sits in the ServicesStandIn
 * collection, so xUnit runs its tests one after another with the other classes of that collection,
 * not in parallel.
 */
using System;
using System.IO;
using System.Reflection;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.Detection;
using Telerik.CommonInstaller.MsiWrappers.WindowsInstaller;
using Telerik.CommonInstaller.SystemWrappers.Registry;
using Telerik.CommonInstaller.Tests.P025;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;
using RegistryPlatform = Telerik.CommonInstaller.DataModels.Detection.RegistryPlatform;

namespace Telerik.CommonInstaller.Tests.P022
{
    // The detector reports a failed Visual Studio look-up (no setup configuration here) to the service client.
    [Collection(ServicesStandIn.Collection)]
    public class InstallationStateDetectorTests
    {
        /// <summary>
        /// Every registry detection here reads this key, and the Versions subkey sits under it; the
        /// test writes the values before the detector looks at them.
        /// </summary>
        private const string RegistryKey = @"SOFTWARE\Telerik\InstallationStateDetectorTests";

        public InstallationStateDetectorTests()
        {
            // C# does not allow a bare property read as a statement, so GC.KeepAlive gives the
            // read a call to sit in; the getter runs before any detector reports to the client.
            GC.KeepAlive(ServicesStandIn.RuntimeServiceClient);
        }

        /// <summary>
        /// Builds a check that the named value under RegistryKey, in the 64-bit view, holds at
        /// least minimalData. With Version set to 2.5.1, a minimum of 2.5 passes, while 2.6 and 3.0
        /// fail.
        /// </summary>
        private static RegistryDetectionInfo Registry(string valueName, string minimalData)
        {
            return new RegistryDetectionInfo { RegistryType = RegistryType.LocalMachine, RegistryPlatform = RegistryPlatform.X64, RegistryKey = RegistryKey, RegistryValueName = valueName, MinimalRegistryValueData = minimalData };
        }

        private static AndListDetectionInfo And(params DetectionInfoBase[] items)
        {
            return new AndListDetectionInfo { DetectionList = items };
        }

        private static OrListDetectionInfo Or(params DetectionInfoBase[] items)
        {
            return new OrListDetectionInfo { DetectionList = items };
        }

        private static NotDetectionInfo Not(DetectionInfoBase item)
        {
            return new NotDetectionInfo { Detection = item };
        }

        [Fact]
        public void DetectionTreeOverRegistryFileAndOsVersionDecidesInstalled()
        {
            // Writes the value that all the registry checks below compare against. The key is
            // created in the 64-bit view to match RegistryPlatform.X64 in the detections.
            new RegistryOperator().CreateRegistryKey(SystemWrappers.Registry.RegistryRoot.LocalMachine, SystemWrappers.Registry.RegistryPlatform.Platform64Bit, RegistryKey).SetValue("Version", "2.5.1");
            string assembly = typeof(InstallationStateDetector).Assembly.Location;
            // Uses the detector's own assembly and the file version it declares, so the minimum
            // equals the file's version and the check passes exactly at the boundary.
            string fileVersion = typeof(InstallationStateDetector).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version;
            // Both OS bounds are set to the running version, so the check passes only if both
            // bounds are inclusive.
            string osVersion = Environment.OSVersion.Version.ToString();
            var detector = new InstallationStateDetector();

            // Every child holds. The last one holds because the Missing value does not exist and
            // Not inverts the failed check, so And yields Installed and its negation yields
            // NotInstalled.
            var installed = And(
                Registry("Version", "2.5"),
                new FileSystemDetectionInfo { FilePath = assembly, MinimumVersion = fileVersion },
                new OSVersionDetectionInfo { MinimumVersionString = osVersion, MaximumVersionString = osVersion },
                Not(Registry("Missing", "1.0")));

            Assert.Equal(InstallationState.Installed, detector.GetInstallationState(installed));
            Assert.Equal(InstallationState.NotInstalled, detector.GetInstallationState(Not(installed)));
            // Each child fails: 2.5.1 is below 2.6, the file's version is below 99.0, the temp
            // file does not exist, and the OS version is above the 0.1 maximum. Or therefore
            // yields NotInstalled.
            Assert.Equal(InstallationState.NotInstalled, detector.GetInstallationState(Or(
                Registry("Version", "2.6"),
                new FileSystemDetectionInfo { FilePath = assembly, MinimumVersion = "99.0" },
                new FileSystemDetectionInfo { FilePath = Path.Combine(Path.GetTempPath(), "missing.dll") },
                new OSVersionDetectionInfo { MaximumVersionString = "0.1" })));
            // One passing child is enough: the 3.0 registry check fails, but the OS minimum of 0.1
            // holds.
            Assert.Equal(InstallationState.Installed, detector.GetInstallationState(Or(Registry("Version", "3.0"), new OSVersionDetectionInfo { MinimumVersionString = "0.1" })));

            // The value names carry the versions: the newest, 2.1.0, meets a minimum of 2.1.0 but not 2.2.0.
            var versions = new RegistryOperator().CreateRegistryKey(SystemWrappers.Registry.RegistryRoot.LocalMachine, SystemWrappers.Registry.RegistryPlatform.Platform64Bit, RegistryKey + @"\Versions");
            // The value data is left empty because only the value names are compared.
            versions.SetValue("1.0.0", string.Empty);
            versions.SetValue("2.1.0", string.Empty);
            Func<string, RegistryDetectionInfo> byValueNames = minimum => new RegistryDetectionInfo { RegistryType = RegistryType.LocalMachine, RegistryPlatform = RegistryPlatform.X64, RegistryKey = RegistryKey + @"\Versions", SemanticMinimalRegistryValueName = minimum };
            Assert.Equal(InstallationState.Installed, detector.GetInstallationState(byValueNames("2.1.0")));
            Assert.Equal(InstallationState.NotInstalled, detector.GetInstallationState(byValueNames("2.2.0")));
        }

        [Fact]
        public void MsiProductIsDetectedByCodeAndUpgradeCodeWithTheNewestInstallLocation()
        {
            const string UpgradeCode = "{5A4B3C2D-1E0F-4A9B-8C7D-6E5F4A3B2C1D}";
            const string OldProductCode = "{1F2E3D4C-5B6A-4978-8695-A4B3C2D1E0F9}";
            const string NewProductCode = "{2A3B4C5D-6E7F-4081-92A3-B4C5D6E7F809}";
            using (var standIn = new WindowsInstallerStandIn())
            {
                var installer = new WindowsInstaller();
                // Both packages share the upgrade code, so after the second install two related
                // products are registered.
                installer.InstallProduct(standIn.WritePackage(OldProductCode, UpgradeCode, "Reporting2023", "17.0.23", "Core"), string.Empty);
                installer.InstallProduct(standIn.WritePackage(NewProductCode, UpgradeCode, "Reporting2024", "18.1.24", "Core"), string.Empty);
                var detector = new InstallationStateDetector();
                Func<string, InstallationState> byUpgradeCode = version => detector.GetInstallationState(new MinimalVersionDetectionInfo { UpgradeCode = new Guid(UpgradeCode), MinimalVersionString = version });

                Assert.Equal(InstallationState.Installed, detector.GetInstallationState(new ProductCodeDetectionInfo { ProductCode = new Guid(OldProductCode) }));
                Assert.Equal(InstallationState.NotInstalled, detector.GetInstallationState(new ProductCodeDetectionInfo { ProductCode = Guid.NewGuid() }));
                // 18.1.24 meets a minimum of 18.0 while 17.0.23 does not, and neither meets 18.2.
                Assert.Equal(InstallationState.Installed, byUpgradeCode("18.0"));
                Assert.Equal(InstallationState.NotInstalled, byUpgradeCode("18.2"));
                // The expected location is the folder of the 18.1.24 product, which was installed
                // second and has the higher version, not the folder of the 17.0.23 product.
                Assert.Equal(Path.Combine(standIn.Folder, "Reporting2024"), detector.GetLatestInstalledInstallLocation(new Guid(UpgradeCode)));
                // Both registered products count as related installers of the shared upgrade code.
                Assert.Equal(2, detector.GetRelatedInstallers(new Guid(UpgradeCode)).Count);
            }
        }
    }
}
