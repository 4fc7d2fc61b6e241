/*
 * Answers single prerequisite questions about the machine and maps each answer to an
 * InstallationState. It does this by delegating to injected wrappers for Windows Installer, the
 * file system, the registry, the GAC, the operating system and development environment detection.
 * Product and upgrade codes are formatted as braced GUID strings before any Windows Installer
 * query. Most checks wrap any failure in an InvalidOperationException with a context message, but
 * the OS check lets exceptions through unwrapped and the development environment check turns them
 * into NotInstalled. Registry-driven file detection takes two calls: GetRegistryValue supplies a
 * base path, then the four-argument DetectFile searches below it breadth-first through
 * CheckFileExists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.MsiWrappers.WindowsInstaller;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.CommonInstaller.SystemWrappers.OperatingSystem;
using Telerik.CommonInstaller.SystemWrappers.Registry;
using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;
using Telerik.CommonInstaller.SystemWrappers.Registry.Win32;
using RegistryPlatform = Telerik.CommonInstaller.SystemWrappers.Registry.RegistryPlatform;
using Telerik.CommonInstaller.Detection.Helpers;

namespace Telerik.CommonInstaller.Detection
{
    internal class InstallationDetector
    {
        /// <summary>
        /// The "B" GUID format gives 32 hex digits with hyphens, enclosed in braces, which is the
        /// form handed to every Windows Installer query here.
        /// </summary>
        private const string GuidFormatString = "B";
        /// <summary>
        /// Filled with root, platform, key and value name so a failed registry read can be traced
        /// to the exact location asked for.
        /// </summary>
        private const string RegistryValueExceptionFormatString = "Failed to get value from registry. Root - {0}, Platform - {1}, Key - {2}, Value - {3}";
        private const string FileDetectionExceptionFormatString = "File detection failed. Base path - {0}, Relative path - {1}, File name - {2}, Search depth - {3}";

        private readonly IRegistryOperator registryOperator;
        private readonly IFileSystemOperator fileOperator;
        private readonly IWindowsInstallerDetector windowsInstallerDetector;
        private readonly IOperatingSystem operatingSystem;
        private readonly VisualStudioDetector vsDetector;
        private readonly GacSearcher gacSearcher;
        private readonly IVersionOperator versionOperator;

        /// <summary>
        /// Builds the real wrappers; the chained constructor then adds the default operating system
        /// wrapper and the shared development environment detector.
        /// </summary>
        internal InstallationDetector()
            : this(new Win32RegistryOperator(), new FileSystemOperator(), new WindowsInstaller(), new GacSearcher(), new VersionOperator())
        {
        }

        /// <summary>
        /// Lets tests replace the registry, file, installer, GAC and version dependencies while
        /// keeping the default operating system wrapper and the VisualStudioDetector.Instance
        /// singleton.
        /// </summary>
        internal InstallationDetector(
            IRegistryOperator registryOperator,
            IFileSystemOperator fileOperator,
            IWindowsInstallerDetector microsoftInstaller,
            GacSearcher gacSearcher,
            IVersionOperator versionOperator)
            : this(registryOperator, fileOperator, microsoftInstaller, gacSearcher, new SystemWrappers.OperatingSystem.OperatingSystem(new RegistryOperator()), VisualStudioDetector.Instance, versionOperator)
        {
            this.registryOperator = registryOperator;
            this.fileOperator = fileOperator;
            this.windowsInstallerDetector = microsoftInstaller;
            this.gacSearcher = gacSearcher;
            this.versionOperator = versionOperator;
        }

        internal InstallationDetector(
            IRegistryOperator registryOperator,
            IFileSystemOperator fileOperator,
            IWindowsInstallerDetector microsoftInstaller,
            GacSearcher gacSearcher,
            IOperatingSystem operatingSystem,
            VisualStudioDetector vsDetector,
            IVersionOperator versionOperator)
        {
            this.registryOperator = registryOperator;
            this.fileOperator = fileOperator;
            this.windowsInstallerDetector = microsoftInstaller;
            this.gacSearcher = gacSearcher;
            this.operatingSystem = operatingSystem;
            this.vsDetector = vsDetector;
            this.versionOperator = versionOperator;
        }

        /// <summary>
        /// Installed when at least one product related to the upgrade code has a version at or
        /// above the minimum. For example, related versions 2.0 and 3.1 with minimum 3.0 give
        /// Installed because 3.1 matches; no related products at all give NotInstalled.
        /// </summary>
        internal InstallationState DetectMinimalVersion(Guid upgradeCode, Version minimalVersion)
        {
            try
            {
                string productCode = upgradeCode.ToString(GuidFormatString);
                bool isInstalled = windowsInstallerDetector.GetRelatedProducts(productCode).Any(p => p.ProductVersion >= minimalVersion);
                if (isInstalled)
                {
                    return InstallationState.Installed;
                }
                else
                {
                    return InstallationState.NotInstalled;
                }
            }
            catch(Exception e)
            {
                throw new InvalidOperationException("Minimal version product detection failed.", e);
            }
        }

        /// <summary>
        /// Mirror of DetectMinimalVersion: one related product at or below the maximum is enough.
        /// For example, versions 2.0 and 3.1 with maximum 2.5 give Installed through 2.0.
        /// </summary>
        internal InstallationState DetectMaximalVersion(Guid upgradeCode, Version maximalVersion)
        {
            try
            {
                string productCode = upgradeCode.ToString(GuidFormatString);
                bool isInstalled = windowsInstallerDetector.GetRelatedProducts(productCode).Any(p => p.ProductVersion <= maximalVersion);
                if (isInstalled)
                {
                    return InstallationState.Installed;
                }
                else
                {
                    return InstallationState.NotInstalled;
                }
            }
            catch(Exception e)
            {
                throw new InvalidOperationException("Maximal version product detection failed.", e);
            }
        }

        /// <summary>
        /// Relies on the installer wrapper's IsInstalled flag for the single product code rather
        /// than on version data.
        /// </summary>
        internal InstallationState DetectProduct(Guid productCode)
        {
            try
            {
                string product = productCode.ToString(GuidFormatString);
                return windowsInstallerDetector.GetProduct(product).IsInstalled ? InstallationState.Installed : InstallationState.NotInstalled;
            }
            catch(Exception e)
            {
                throw new InvalidOperationException("Product detection failed.", e);
            }
        }

        /// <summary>
        /// Returns null when no product shares the upgrade code, so callers must check for null
        /// before comparing versions.
        /// </summary>
        internal Version DetectLatestInstalled(Guid upgradeCode)
        {
            ProductInstallation installedProduct = GetLatestInstalledProduct(upgradeCode);
            if (installedProduct != null)
            {
                return installedProduct.ProductVersion;
            }
            return null;
        }

        /// <summary>
        /// Unlike DetectLatestInstalled, a missing product gives an empty string rather than null.
        /// </summary>
        internal string GetLatestInstalledInstallLocation(Guid upgradeCode)
        {
            ProductInstallation installedProduct = GetLatestInstalledProduct(upgradeCode);
            if(installedProduct != null)
            {
                return installedProduct.InstallLocation;
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks one feature of one product through the installer wrapper; the feature id is
        /// passed unchanged.
        /// </summary>
        internal InstallationState DetectProductFeature(string featureId, Guid productCode)
        {
            try
            {
                string product = productCode.ToString(GuidFormatString);
                return windowsInstallerDetector.GetFeature(featureId, product).IsInstalled ? InstallationState.Installed : InstallationState.NotInstalled;
            }
            catch(Exception e)
            {
                throw new InvalidOperationException("Feature detection failed.", e);
            }
        }

        internal InstallationState DetectFile(string filePath, string minimumVersion)
        {
            try
            {
                // Environment variables such as %ProgramFiles% are expanded first, so the stored
                // path can differ between machines.
                string fullFilePath = Environment.ExpandEnvironmentVariables(filePath);

                if (!fileOperator.FileExists(fullFilePath))
                {
                    return InstallationState.NotInstalled;
                }

                // The version check applies only when a minimum is given. A malformed minimum
                // string makes the Version constructor throw, which ends in the
                // InvalidOperationException below. For example, a file at 4.0.1 against minimum
                // "4.1" gives NotInstalled.
                if (!string.IsNullOrEmpty(minimumVersion) && fileOperator.GetFileVersion(fullFilePath) < new Version(minimumVersion))
                {
                    return InstallationState.NotInstalled;
                }

                return InstallationState.Installed;
            }
            catch(Exception e)
            {
                throw new InvalidOperationException("File detection failed.", e);
            }
        }

        /// <summary>
        /// Returns the raw registry object, or null when the key cannot be opened, so callers cast
        /// it themselves. Virtual so tests can supply canned values.
        /// </summary>
        internal virtual object GetRegistryValue(RegistryRoot registryRoot, RegistryPlatform registryPlatform, string registryKey, string registryValueName)
        {
            try
            {
                IRegistryKey myKey = registryOperator.OpenRegistryKey(registryRoot, registryPlatform, registryKey, false);
                if (myKey == null)
                {
                    return null;
                }
                return myKey.GetValue(registryValueName);
            }
            catch(Exception e)
            {
                throw new InvalidOperationException(string.Format(RegistryValueExceptionFormatString, registryRoot, registryPlatform, registryKey, registryValueName), e);
            }
        }

        /// <summary>
        /// A null or empty base path, which a missing registry value produces, counts as
        /// NotInstalled rather than as an error. Path.Combine lets a rooted relative path replace
        /// the base path entirely.
        /// </summary>
        internal virtual InstallationState DetectFile(string basePath, string relativeDirectoryPath, string searchedFileName, int searchDepth)
        {
            try
            {
                if (string.IsNullOrEmpty(basePath))
                {
                    return InstallationState.NotInstalled;
                }
                string directoryToSearchFile = System.IO.Path.Combine(basePath, relativeDirectoryPath);
                bool fileExists = CheckFileExists(directoryToSearchFile, searchedFileName, searchDepth);
                if (fileExists)
                {
                    return InstallationState.Installed;
                }

                return InstallationState.NotInstalled;
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(string.Format(FileDetectionExceptionFormatString, basePath, relativeDirectoryPath, searchedFileName, searchDepth), e);
            }
        }

        /// <summary>
        /// The assembly name is matched by the GAC searcher; any failure it raises is wrapped with
        /// a GAC-specific message.
        /// </summary>
        internal InstallationState DetectGacAssembly(System.Reflection.AssemblyName assemblyName)
        {
            try
            {
                if (gacSearcher.IsPresent(assemblyName))
                {
                    return InstallationState.Installed;
                }
                else
                {
                    return InstallationState.NotInstalled;
                }
            }
            catch(Exception e)
            {
                throw new InvalidOperationException("GAC detection failed.", e);
            }
        }

        /// <summary>
        /// The key is opened without write access. A missing key gives NotInstalled, and the
        /// comparison rule comes from valueDetector, called as (expected, actual).
        /// </summary>
        internal virtual InstallationState DetectRegistryValue(
            string subKeyName,
            string valueName,
            string expectedValue,
            RegistryRoot registryRoot,
            RegistryPlatform registryPlatform,
            Func<string, string, bool> valueDetector)
        {
            try
            {
                IRegistryKey myKey = registryOperator.OpenRegistryKey(registryRoot, registryPlatform, subKeyName, false);

                if (myKey == null)
                {
                    return InstallationState.NotInstalled;
                }

                // A missing value becomes an empty string so valueDetector always receives a
                // non-null actual value.
                string value = (myKey.GetValue(valueName) ?? string.Empty).ToString();

                if (valueDetector(expectedValue, value))
                {
                    return InstallationState.Installed;
                }
                else
                {
                    return InstallationState.NotInstalled;
                }
            }
            catch(Exception e)
            {
                throw new InvalidOperationException("Registry detection failed.", e);
            }
        }

        /// <summary>
        /// Presence of the key alone decides the result; its values are not read.
        /// </summary>
        internal virtual InstallationState DetectRegistryKey(
            string subKeyName,
            RegistryRoot registryRoot,
            RegistryPlatform registryPlatform)
        {
            try
            {
                IRegistryKey myKey = registryOperator.OpenRegistryKey(registryRoot, registryPlatform, subKeyName, false);

                if (myKey == null)
                {
                    return InstallationState.NotInstalled;
                }

                return InstallationState.Installed;
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Registry detection failed.", e);
            }
        }

        /// <summary>
        /// Treats the value names under the key, not their data, as version strings and compares
        /// the highest one with the minimum.
        /// </summary>
        internal virtual InstallationState DetectSemVerRegistryValueName(
            string subKeyName,
            string semanticMinimalRegistryValueName,
            RegistryRoot registryRoot,
            RegistryPlatform registryPlatform)
        {
            try
            {
                IRegistryKey myKey = registryOperator.OpenRegistryKey(registryRoot, registryPlatform, subKeyName, false);

                if (myKey == null)
                {
                    return InstallationState.NotInstalled;
                }

                IList<string> allValueNames = myKey.GetValueNames();
                if (allValueNames == null)
                {
                    return InstallationState.NotInstalled;
                }

                // Null means no value name could be read as a version, which counts as
                // NotInstalled.
                Version version = versionOperator.GetLatestSemanticVersion(allValueNames);
                if(version == null)
                {
                    return InstallationState.NotInstalled;
                }

                // An unparsable minimum also yields NotInstalled instead of throwing.
                if(!versionOperator.TryParse(semanticMinimalRegistryValueName, out Version minimumVersion))
                {
                    return InstallationState.NotInstalled;
                }

                // The latest version must be at least the minimum. For example, names "1.0.0" and
                // "2.1.0" against minimum "2.1.0" give CompareTo 0 and so Installed, while
                // minimum "2.2.0" gives NotInstalled.
                if (version.CompareTo(minimumVersion) >= 0)
                {
                    return InstallationState.Installed;
                }

                return InstallationState.NotInstalled;
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Registry detection failed.", e);
            }
        }

        /// <summary>
        /// ToArray enumerates the installer results at once; exceptions here are not wrapped.
        /// </summary>
        internal IList<ProductInstallation> GetRelatedInstallers(Guid upgradeCode)
        {
            return windowsInstallerDetector.GetRelatedProducts(upgradeCode.ToString(GuidFormatString)).ToArray();
        }

        /// <summary>
        /// Each limit set in the info must hold, checked in order, and the first failure returns
        /// NotInstalled. Limits left null are skipped, so an info with nothing set gives Installed.
        /// </summary>
        internal InstallationState DetectOSVersion(OSVersionDetectionInfo detectionInfo)
        {
            Version currentOSVersion = operatingSystem.Version;

            if (detectionInfo.MinimumVersion != null && currentOSVersion < detectionInfo.MinimumVersion)
            {
                return InstallationState.NotInstalled;
            }

            if (detectionInfo.MaximumVersion != null && currentOSVersion > detectionInfo.MaximumVersion)
            {
                return InstallationState.NotInstalled;
            }

            // The lifted comparison means a set MinimumSP is compared only with the service pack
            // the wrapper reports.
            if (detectionInfo.MinimumSP.HasValue && operatingSystem.GetServicePackVersion() < detectionInfo.MinimumSP)
            {
                return InstallationState.NotInstalled;
            }

            // When the product type cannot be read the machine is treated as a server. For
            // example, WorkStation = true then gives NotInstalled.
            if (!operatingSystem.TryCheckIsWorkStation(out bool actualIsWorkStation))
            {
                actualIsWorkStation = false;
            }

            if (detectionInfo.WorkStation.HasValue && detectionInfo.WorkStation != actualIsWorkStation)
            {
                return InstallationState.NotInstalled;
            }

            // Is64Bit true requires a 64-bit platform, false requires a 32-bit one, and null
            // accepts both.
            if (detectionInfo.Is64Bit == true && !PlatformArchitectureHelper.Is64Bit)
            {
                return InstallationState.NotInstalled;
            }

            if (detectionInfo.Is64Bit == false && PlatformArchitectureHelper.Is64Bit)
            {
                return InstallationState.NotInstalled;
            }

            return InstallationState.Installed;
        }

        /// <summary>
        /// The only check that swallows exceptions: any failure while detecting the development
        /// environment is reported as NotInstalled rather than thrown.
        /// </summary>
        internal InstallationState DetectVS(string sku, VSVersion vsVersion, IList<string> packages)
        {
            try
            {
                if (vsDetector.DetectVisualStudioWithPackages(sku, vsVersion, packages))
                {
                    return InstallationState.Installed;
                }
                else
                {
                    return InstallationState.NotInstalled;
                }
            }
            catch(Exception)
            {
                return InstallationState.NotInstalled;
            }
        }

        /// <summary>
        /// Breadth-first search that looks for the file in the start directory at depth 0 and then
        /// in each deeper level of subdirectories, up to searchDepth. A negative depth never enters
        /// the loop and returns false.
        /// </summary>
        private bool CheckFileExists(string directoryPath, string searchedFileName, int searchDepth)
        {
            if (!fileOperator.DirectoryExists(directoryPath))
            {
                return false;
            }
            int currentSearchDepth = 0;
            List<string> directoriesToSearch = new List<string>() { directoryPath };
            // With searchDepth 1 the loop runs twice: once for the start directory and once for
            // its immediate subdirectories. It then stops because currentSearchDepth reaches 2.
            while (searchDepth >= currentSearchDepth && directoriesToSearch.Count > 0)
            {
                List<string> newDirectoriesToSearch = new List<string>();
                foreach (string directory in directoriesToSearch)
                {
                    string fullFileToSearchPath = System.IO.Path.Combine(directory, searchedFileName);
                    if (fileOperator.FileExists(fullFileToSearchPath))
                    {
                        return true;
                    }
                    // Children are gathered while the current level is scanned so that the next
                    // pass covers exactly one level deeper.
                    newDirectoriesToSearch.AddRange(fileOperator.GetDirectories(directory));
                }
                directoriesToSearch = newDirectoriesToSearch;
                currentSearchDepth++;
            }
            return false;
        }

        /// <summary>
        /// Picks the related product with the highest version; ties keep the installer wrapper's
        /// order because OrderByDescending is stable.
        /// </summary>
        private ProductInstallation GetLatestInstalledProduct(Guid upgradeCode)
        {
            try
            {
                string productCode = upgradeCode.ToString(GuidFormatString);
                IEnumerable<ProductInstallation> installedProducts = windowsInstallerDetector.GetRelatedProducts(productCode);
                // Count() enumerates the related products once before the ordering enumerates them
                // again.
                if (installedProducts.Count() == 0)
                {
                    return null;
                }

                return installedProducts.OrderByDescending(x => x.ProductVersion).FirstOrDefault();
            }
            catch(Exception e)
            {
                throw new InvalidOperationException("Latest product version detection failed.", e);
            }
        }
    }
}
