/*
 * Evaluates a detection description against the current machine and reports Installed or
 * NotInstalled. GetInstallationState checks the runtime type of the description and sends it to
 * one private method per kind. Most of those methods unpack the description's fields and delegate
 * to InstallationDetector. Operating system checks use IOperatingSystem and
 * PlatformArchitectureHelper, and development tool checks use VisualStudio2017Detector. And, Or
 * and Not descriptions call back into GetInstallationState, so a whole tree of checks is evaluated
 * depth first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.Detection.Helpers;
using Telerik.CommonInstaller.MsiWrappers.WindowsInstaller;
using Telerik.CommonInstaller.SystemWrappers.OperatingSystem;
using Telerik.CommonInstaller.SystemWrappers.Registry;
using RegistryPlatform = Telerik.CommonInstaller.DataModels.Detection.RegistryPlatform;

namespace Telerik.CommonInstaller.Detection
{
    /// <summary>
    /// Holds no mutable state; the three collaborators are set once in the constructor and only
    /// read afterwards.
    /// </summary>
    public class InstallationDetectorHelper
    {
        private readonly InstallationDetector installationDetector;
        private readonly IOperatingSystem operatingSystem;
        private readonly VisualStudio2017Detector vs2017Detector;

        /// <summary>
        /// Wires the default collaborators: an OperatingSystem reading through a RegistryOperator,
        /// and the shared VisualStudio2017Detector.Instance.
        /// </summary>
        public InstallationDetectorHelper()
            : this(new InstallationDetector(), new SystemWrappers.OperatingSystem.OperatingSystem(new RegistryOperator()), VisualStudio2017Detector.Instance)
        {
        }

        /// <summary>
        /// Lets code in the same assembly supply its own collaborators; none of the arguments is
        /// checked for null.
        /// </summary>
        internal InstallationDetectorHelper(InstallationDetector installationDetector, IOperatingSystem operatingSystem, VisualStudio2017Detector vs2017Detector)
        {
            this.installationDetector = installationDetector;
            this.operatingSystem = operatingSystem;
            this.vs2017Detector = vs2017Detector;
        }

        /// <summary>
        /// The type tests run top to bottom and the first match wins, so a description type that
        /// derives from another listed type must be tested before its base type. A null description
        /// matches no test and ends in the exception at the bottom.
        /// </summary>
        public virtual InstallationState GetInstallationState(DetectionInfoBase detectionInfo)
        {
            if (detectionInfo is FileSystemDetectionInfo)
            {
                return this.DetectFile(detectionInfo as FileSystemDetectionInfo);
            }

            if (detectionInfo is RegistryBasedFileSystemDetectionInfo)
            {
                return this.DetectFileThroughRegistry(detectionInfo as RegistryBasedFileSystemDetectionInfo);
            }

            if (detectionInfo is GacDetectionInfo)
            {
                return this.DetectGacAssembly(detectionInfo as GacDetectionInfo);
            }

            if (detectionInfo is RegistryDetectionInfo)
            {
                return this.DetectRegistry(detectionInfo as RegistryDetectionInfo);
            }

            if (detectionInfo is ProductCodeDetectionInfo)
            {
                return this.DetectProductCode(detectionInfo as ProductCodeDetectionInfo);
            }

            if (detectionInfo is MinimalVersionDetectionInfo)
            {
                return this.DetectMinimalVersion(detectionInfo as MinimalVersionDetectionInfo);
            }

            if (detectionInfo is MaximalVersionDetectionInfo)
            {
                return this.DetectMaximalVersion(detectionInfo as MaximalVersionDetectionInfo);
            }

            if (detectionInfo is FeatureDetectionInfo)
            {
                return this.DetectWindowsInstallerFeatureApi(detectionInfo as FeatureDetectionInfo);
            }

            if (detectionInfo is AndListDetectionInfo)
            {
                return this.DetectMultipleItems(detectionInfo as AndListDetectionInfo);
            }

            if (detectionInfo is OrListDetectionInfo)
            {
                return this.DetectMultipleItems(detectionInfo as OrListDetectionInfo);
            }

            // Not wraps a single inner description, which may itself be a list or another Not, so
            // inversions can nest.
            if (detectionInfo is NotDetectionInfo)
            {
                return this.GetOppositeInstallationState(((NotDetectionInfo)detectionInfo).Detection);
            }

            if (detectionInfo is OSVersionDetectionInfo)
            {
                return this.DetectOSVersion(detectionInfo as OSVersionDetectionInfo);
            }

            if (detectionInfo is VS2017DetectionInfo)
            {
                return this.DetectVS2017(detectionInfo as VS2017DetectionInfo);
            }

            // Reached by any unlisted description type and by null input, and raised as a plain
            // Exception.
            throw new Exception("Unknown Detection Info Type!");
        }

        /// <summary>
        /// Uses only the upgrade code from the description; its MinimalVersion plays no part in
        /// this lookup.
        /// </summary>
        public Version GetLatestVersionInstalled(MinimalVersionDetectionInfo minimalVersionDetectionInfo)
        {
            return this.installationDetector.DetectLatestInstalled(minimalVersionDetectionInfo.UpgradeCode);
        }

        public IList<DataModels.Interfaces.IMsiInstallerInfo> GetRelatedInstallers(Guid upgradeCode)
        {
            // Tags each related installer with the upgrade code it was queried by, and
            // materialises the list with ToArray so later enumeration does not repeat the query.
            return this.installationDetector.GetRelatedInstallers(upgradeCode)
                .Select(x => new Helpers.DetectedMsiInstallerInfo(x.ProductName, x.ProductVersion, x.ProductCode, upgradeCode)).ToArray();
        }

        /// <summary>
        /// Every constraint that is set must hold, and a null constraint is skipped. Both version
        /// bounds are inclusive: with a minimum of 6.1 and a maximum of 6.3, version 6.1 passes and
        /// 6.4 fails the maximum check.
        /// </summary>
        private InstallationState DetectOSVersion(OSVersionDetectionInfo detectionInfo)
        {
            var osVersion = this.operatingSystem.Version;
            if (detectionInfo.MinimumVersion != null && osVersion < detectionInfo.MinimumVersion)
            {
                return InstallationState.NotInstalled;
            }

            if (detectionInfo.MaximumVersion != null && osVersion > detectionInfo.MaximumVersion)
            {
                return InstallationState.NotInstalled;
            }

            if (detectionInfo.MinimumSP != null)
            {
                // The service pack is queried only when a minimum is given; the repeated null test
                // in the condition never changes the outcome.
                var servicePackVersion = this.operatingSystem.GetServicePackVersion();
                if (servicePackVersion < detectionInfo.MinimumSP
                    && detectionInfo.MinimumSP != null)
                {
                    return InstallationState.NotInstalled;
                }
            }

            bool workstation;
            // If the workstation query fails, the machine counts as not a workstation, so a
            // description that requires WorkStation true fails and one that requires false passes.
            if (!this.operatingSystem.TryCheckIsWorkStation(out workstation))
            {
                workstation = false;
            }

            if (detectionInfo.WorkStation != null
                && (detectionInfo.WorkStation != workstation))
            {
                return InstallationState.NotInstalled;
            }

            // Is64Bit is three-valued: null accepts either architecture, true requires
            // PlatformArchitectureHelper.Is64Bit to be true, and false requires it to be false.
            if (detectionInfo.Is64Bit == true
                && PlatformArchitectureHelper.Is64Bit == false)
            {
                return InstallationState.NotInstalled;
            }

            if (detectionInfo.Is64Bit == false
                && PlatformArchitectureHelper.Is64Bit == true)
            {
                return InstallationState.NotInstalled;
            }

            return InstallationState.Installed;
        }

        private InstallationState DetectFile(FileSystemDetectionInfo detectionInfo)
        {
            return this.installationDetector.DetectFile(detectionInfo.FilePath, detectionInfo.MinimumVersion);
        }

        private InstallationState DetectFileThroughRegistry(RegistryBasedFileSystemDetectionInfo detectionInfo)
        {
            var registryRoot = RegistryHelper.ConvertToRegistryRoot(detectionInfo.RegistryType);
            var registryPlatform = RegistryHelper.ConvertToRegistryPlatform(detectionInfo.RegistryPlatform);
            // The root and platform are first converted from the description's own enums into the
            // types the registry reader takes.
            var registryValue = this.installationDetector.GetRegistryValue(registryRoot, registryPlatform, detectionInfo.RegistryKey, detectionInfo.RegistryValueName);
            // The as cast yields null when the value is missing or is not a string. That null
            // directory is still passed on to DetectFile, with no check here.
            var directoryPath = registryValue as string;
            return this.installationDetector.DetectFile(
                directoryPath,
                detectionInfo.RelativeDirectoryPath,
                detectionInfo.FileName,
                detectionInfo.SearchDepth);
        }

        private InstallationState DetectGacAssembly(GacDetectionInfo detectionInfo)
        {
            // The AssemblyName constructor parses the full name text, so a malformed name throws
            // here before any cache lookup.
            var assemblyName = new AssemblyName(detectionInfo.AssemblyFullName);
            return this.installationDetector.DetectGacAssembly(assemblyName);
        }

        private InstallationState DetectRegistry(RegistryDetectionInfo detectionInfo)
        {
            var registryRoot = RegistryHelper.ConvertToRegistryRoot(detectionInfo.RegistryType);
            var registryPlatform = RegistryHelper.ConvertToRegistryPlatform(detectionInfo.RegistryPlatform);

            // With no value name, only the existence of the key is checked, and both data fields
            // are ignored.
            if (!string.IsNullOrEmpty(detectionInfo.RegistryValueName))
            {
                // A minimal value is used only when no exact value is given. For example,
                // MinimalRegistryValueData 4.5 with empty RegistryValueData selects
                // DetectGreaterOrEqualValue. If both are set, the exact comparison below wins.
                if (!string.IsNullOrEmpty(detectionInfo.MinimalRegistryValueData)
                    && string.IsNullOrEmpty(detectionInfo.RegistryValueData))
                {
                    ////a detected value greater or equal to the expected one is enough for the detection to be considered completed successfully
                    return this.installationDetector.DetectRegistryValue(
                        detectionInfo.RegistryKey,
                        detectionInfo.RegistryValueName,
                        detectionInfo.MinimalRegistryValueData,
                        registryRoot,
                        registryPlatform,
                        RegistryValueDetector.DetectGreaterOrEqualValue);
                }
                // Exact comparison, also reached when both data fields are empty.
                return this.installationDetector.DetectRegistryValue(
                    detectionInfo.RegistryKey,
                    detectionInfo.RegistryValueName,
                    detectionInfo.RegistryValueData,
                    registryRoot,
                    registryPlatform,
                    RegistryValueDetector.DetectExpectedValue);
            }
            else
            {
                return this.installationDetector.DetectRegistryKey(detectionInfo.RegistryKey, registryRoot, registryPlatform);
            }
        }

        private InstallationState DetectProductCode(ProductCodeDetectionInfo detectionInfo)
        {
            // Matches one specific product code, whereas the version checks below work across all
            // products that share an upgrade code.
            return this.installationDetector.DetectProduct(detectionInfo.ProductCode);
        }

        private InstallationState DetectMinimalVersion(MinimalVersionDetectionInfo minimalVersionDetectionInfo)
        {
            // The minimum version is checked against products found by upgrade code.
            return this.installationDetector.DetectMinimalVersion(minimalVersionDetectionInfo.UpgradeCode, minimalVersionDetectionInfo.MinimalVersion);
        }

        private InstallationState DetectMaximalVersion(MaximalVersionDetectionInfo maximalVersionDetectionInfo)
        {
            // The maximum version is checked against products found by upgrade code, mirroring the
            // minimal check.
            return this.installationDetector.DetectMaximalVersion(maximalVersionDetectionInfo.UpgradeCode, maximalVersionDetectionInfo.MaximalVersion);
        }

        private InstallationState DetectWindowsInstallerFeatureApi(FeatureDetectionInfo detectionInfo)
        {
            // Asks about one feature within the given product.
            return this.installationDetector.DetectProductFeature(detectionInfo.FeatureId, detectionInfo.ProductCode);
        }

        private InstallationState DetectMultipleItems(AndListDetectionInfo detectionInfo)
        {
            // All stops at the first child that is not Installed, so later children are not
            // evaluated. An empty list yields Installed.
            var isInstalled = detectionInfo.DetectionList.All(d => this.GetInstallationState(d) == InstallationState.Installed);
            if (!isInstalled)
            {
                return InstallationState.NotInstalled;
            }
            return InstallationState.Installed;
        }

        private InstallationState DetectMultipleItems(OrListDetectionInfo detectionInfo)
        {
            // Any stops at the first Installed child. An empty list yields NotInstalled, the
            // opposite of the And case.
            var isInstalled = detectionInfo.DetectionList.Any(d => this.GetInstallationState(d) == InstallationState.Installed);
            if (!isInstalled)
            {
                return InstallationState.NotInstalled;
            }
            return InstallationState.Installed;
        }

        /// <summary>
        /// Every exception from the detector is swallowed and reported as NotInstalled, so a
        /// detection failure looks the same as an absent edition or missing packages.
        /// </summary>
        private InstallationState DetectVS2017(VS2017DetectionInfo detectionInfo)
        {
            try
            {
                return this.vs2017Detector.DetectVisualStudioWithPackages(detectionInfo.Sku, detectionInfo.RequiredPackages)
                    ? InstallationState.Installed
                    : InstallationState.NotInstalled;
            }
            catch (Exception)
            {
                return InstallationState.NotInstalled;
            }
        }

        private InstallationState GetOppositeInstallationState(DetectionInfoBase detectionInfo)
        {
            // Any state other than Installed becomes Installed, so Not turns every failing result
            // into a success.
            return (this.GetInstallationState(detectionInfo) == InstallationState.Installed) ? InstallationState.NotInstalled : InstallationState.Installed;
        }
    }
}
