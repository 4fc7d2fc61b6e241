/*
 * Public entry point that reduces a tree of detection descriptions to one InstallationState.
 * GetInstallationState picks a handler by the runtime type of each description. Leaf handlers
 * convert their fields, such as registry enums and assembly names, and call the matching
 * InstallationDetector method. The and, or and not descriptions call GetInstallationState again on
 * their children, so trees of any depth are evaluated recursively. Registry descriptions are split
 * further into four modes, chosen by which of their string fields are filled.
 */
using System;
using Telerik.CommonInstaller.DataModels.Detection;
using System.Collections.Generic;
using Telerik.CommonInstaller.SystemWrappers.Registry;
using RegistryPlatform = Telerik.CommonInstaller.SystemWrappers.Registry.RegistryPlatform;
using System.Linq;
using System.Reflection;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.Detection.Helpers;

namespace Telerik.CommonInstaller.Detection
{
    public class InstallationStateDetector
    {
        /// <summary>
        /// Does all machine queries; this class only routes descriptions to it and combines the
        /// results.
        /// </summary>
        private readonly InstallationDetector installationDetector;
        public InstallationStateDetector()
            : this(new InstallationDetector())
        {
        }

        internal InstallationStateDetector(InstallationDetector installationDetector)
        {
            this.installationDetector = installationDetector;
        }

        /// <summary>
        /// The first matching type test wins, so if one description type derives from another, the
        /// derived test has to stay above the base one. Being virtual, an override also applies to
        /// nested items, because the list and not handlers call back through this method.
        /// </summary>
        public virtual InstallationState GetInstallationState(DetectionInfoBase detectionInfo)
        {
            if (detectionInfo is FileSystemDetectionInfo)
            {
                return DetectFile(detectionInfo as FileSystemDetectionInfo);
            }
            else if (detectionInfo is RegistryBasedFileSystemDetectionInfo)
            {
                return DetectFileThroughRegistry(detectionInfo as RegistryBasedFileSystemDetectionInfo);
            }
            else if (detectionInfo is GacDetectionInfo)
            {
                return DetectGacAssembly(detectionInfo as GacDetectionInfo);
            }
            else if (detectionInfo is RegistryDetectionInfo)
            {
                return DetectRegistry(detectionInfo as RegistryDetectionInfo);
            }
            else if (detectionInfo is ProductCodeDetectionInfo)
            {
                return DetectProductCode(detectionInfo as ProductCodeDetectionInfo);
            }
            else if (detectionInfo is MinimalVersionDetectionInfo)
            {
                return DetectMinimalVersion(detectionInfo as MinimalVersionDetectionInfo);
            }
            else if (detectionInfo is MaximalVersionDetectionInfo)
            {
                return DetectMaximalVersion(detectionInfo as MaximalVersionDetectionInfo);
            }
            else if (detectionInfo is FeatureDetectionInfo)
            {
                return DetectWindowsInstallerFeatureApi(detectionInfo as FeatureDetectionInfo);
            }
            else if (detectionInfo is AndListDetectionInfo)
            {
                return DetectMultipleItems(detectionInfo as AndListDetectionInfo);
            }
            else if (detectionInfo is OrListDetectionInfo)
            {
                return DetectMultipleItems(detectionInfo as OrListDetectionInfo);
            }
            else if (detectionInfo is NotDetectionInfo)
            {
                // Not inverts the child's result, so a child that throws propagates the exception
                // instead of turning into Installed.
                return GetOppositeInstallationState(((NotDetectionInfo)detectionInfo).Detection);
            }
            else if (detectionInfo is OSVersionDetectionInfo)
            {
                return DetectOSVersion(detectionInfo as OSVersionDetectionInfo);
            }
            else if (detectionInfo is VSDetectionInfo)
            {
                return DetectVS(detectionInfo as VSDetectionInfo);
            }
            else
            {
                // A null description fails every is test and ends here too.
                throw new Exception("Unknown Detection Info Type!");
            }
        }

        public string GetLatestInstalledInstallLocation(Guid upgradeCode)
        {
            return installationDetector.GetLatestInstalledInstallLocation(upgradeCode);
        }

        public IList<IMsiInstallerInfo> GetRelatedInstallers(Guid upgradeCode)
        {
            // Each installer found is copied into a DetectedMsiInstallerInfo tagged with the
            // upgrade code that was searched for.
            return installationDetector.GetRelatedInstallers(upgradeCode).Select(x => new DetectedMsiInstallerInfo(x.ProductName, x.ProductVersion, x.ProductCode, upgradeCode)).ToArray();
        }

        private InstallationState DetectOSVersion(OSVersionDetectionInfo detectionInfo)
        {
            return installationDetector.DetectOSVersion(detectionInfo);
        }

        private InstallationState DetectFile(FileSystemDetectionInfo detectionInfo)
        {
            return installationDetector.DetectFile(detectionInfo.FilePath, detectionInfo.MinimumVersion);
        }

        private InstallationState DetectFileThroughRegistry(RegistryBasedFileSystemDetectionInfo detectionInfo)
        {
            RegistryRoot registryRoot = RegistryHelper.ConvertToRegistryRoot(detectionInfo.RegistryType);
            RegistryPlatform registryPlatform = RegistryHelper.ConvertToRegistryPlatform(detectionInfo.RegistryPlatform);
            // The as cast turns non-string registry data, such as a DWORD, into null, which the
            // detector then reports as NotInstalled.
            string basePath = installationDetector.GetRegistryValue(registryRoot, registryPlatform, detectionInfo.RegistryKey, detectionInfo.RegistryValueName) as string;

            return installationDetector.DetectFile(basePath, detectionInfo.RelativeDirectoryPath, detectionInfo.FileName, detectionInfo.SearchDepth);
        }

        private InstallationState DetectGacAssembly(GacDetectionInfo detectionInfo)
        {
            // The AssemblyName constructor runs outside the detector's try block, so a malformed
            // full name throws its own exception unwrapped.
            AssemblyName assemblyName = new AssemblyName(detectionInfo.AssemblyFullName);
            return installationDetector.DetectGacAssembly(assemblyName);
        }

        private InstallationState DetectRegistry(RegistryDetectionInfo detectionInfo)
        {
            RegistryRoot registryRoot = RegistryHelper.ConvertToRegistryRoot(detectionInfo.RegistryType);
            RegistryPlatform registryPlatform = RegistryHelper.ConvertToRegistryPlatform(detectionInfo.RegistryPlatform);

            // The mode tests are ordered and only the first match applies. With value name
            // "Version", minimal data "4.5" and no exact data, the greater-or-equal comparison is
            // used.
            if (DetectByValueDataComparison(detectionInfo))
            {
                return installationDetector.DetectRegistryValue(detectionInfo.RegistryKey, detectionInfo.RegistryValueName, detectionInfo.MinimalRegistryValueData, registryRoot, registryPlatform, RegistryValueDetector.DetectGreaterOrEqualValue);
            }
            if (DetectByValueDataEquality(detectionInfo))
            {
                // When exact data is given it takes precedence over minimal data. A value name
                // with neither also lands here, comparing against an empty expected value.
                return installationDetector.DetectRegistryValue(detectionInfo.RegistryKey, detectionInfo.RegistryValueName, detectionInfo.RegistryValueData, registryRoot, registryPlatform, RegistryValueDetector.DetectExpectedValue);
            }
            if (DetectBySemVerValueNameComparison(detectionInfo))
            {
                // Used only when no value name and no exact data are given, so the value names
                // themselves carry the versions.
                return installationDetector.DetectSemVerRegistryValueName(detectionInfo.RegistryKey, detectionInfo.SemanticMinimalRegistryValueName, registryRoot, registryPlatform);
            }

            // Fallback when no other mode matches, including exact data set without a value name:
            // only the key's existence is checked.
            return installationDetector.DetectRegistryKey(detectionInfo.RegistryKey, registryRoot, registryPlatform);
        }

        /// <summary>
        /// True only for a value name plus minimal data with no exact data.
        /// </summary>
        private bool DetectByValueDataComparison(RegistryDetectionInfo detectionInfo)
        {
            return !string.IsNullOrEmpty(detectionInfo.RegistryValueName)
                && !string.IsNullOrEmpty(detectionInfo.MinimalRegistryValueData)
                && string.IsNullOrEmpty(detectionInfo.RegistryValueData);
        }

        /// <summary>
        /// True for a value name when minimal data is absent or exact data is present, which makes
        /// it the complement of the comparison mode for named values.
        /// </summary>
        private bool DetectByValueDataEquality(RegistryDetectionInfo detectionInfo)
        {
            return !string.IsNullOrEmpty(detectionInfo.RegistryValueName)
                && (string.IsNullOrEmpty(detectionInfo.MinimalRegistryValueData) || !string.IsNullOrEmpty(detectionInfo.RegistryValueData));
        }

        /// <summary>
        /// Requires both value name and exact data to be empty, so a named value never reaches the
        /// semantic version check.
        /// </summary>
        private bool DetectBySemVerValueNameComparison(RegistryDetectionInfo detectionInfo)
        {
            return string.IsNullOrEmpty(detectionInfo.RegistryValueName)
                    && string.IsNullOrEmpty(detectionInfo.RegistryValueData)
                    && !string.IsNullOrEmpty(detectionInfo.SemanticMinimalRegistryValueName);
        }

        private InstallationState DetectProductCode(ProductCodeDetectionInfo detectionInfo)
        {
            return installationDetector.DetectProduct(detectionInfo.ProductCode);
        }

        private InstallationState DetectMinimalVersion(MinimalVersionDetectionInfo minimalVersionDetectionInfo)
        {
            return installationDetector.DetectMinimalVersion(minimalVersionDetectionInfo.UpgradeCode, minimalVersionDetectionInfo.MinimalVersion);
        }

        private InstallationState DetectMaximalVersion(MaximalVersionDetectionInfo maximalVersionDetectionInfo)
        {
            return installationDetector.DetectMaximalVersion(maximalVersionDetectionInfo.UpgradeCode, maximalVersionDetectionInfo.MaximalVersion);
        }

        private InstallationState DetectWindowsInstallerFeatureApi(FeatureDetectionInfo detectionInfo)
        {
            return installationDetector.DetectProductFeature(detectionInfo.FeatureId, detectionInfo.ProductCode);
        }

        private InstallationState DetectMultipleItems(AndListDetectionInfo detectionInfo)
        {
            // All stops at the first child that is not installed; an empty list gives Installed.
            if (!detectionInfo.DetectionList.All(d => GetInstallationState(d) == InstallationState.Installed))
            {
                return InstallationState.NotInstalled;
            }
            return InstallationState.Installed;
        }

        private InstallationState DetectMultipleItems(OrListDetectionInfo detectionInfo)
        {
            // Any stops at the first installed child; an empty list gives NotInstalled.
            if (!detectionInfo.DetectionList.Any(d => GetInstallationState(d) == InstallationState.Installed))
            {
                return InstallationState.NotInstalled;
            }
            return InstallationState.Installed;
        }

        private InstallationState DetectVS(VSDetectionInfo detectionInfo)
        {
            return installationDetector.DetectVS(detectionInfo.Sku, detectionInfo.VSVersion, detectionInfo.RequiredPackages);
        }

        private InstallationState GetOppositeInstallationState(DetectionInfoBase detectionInfo)
        {
            // Only Installed is treated as present, so any other state of the inner check becomes
            // Installed.
            return GetInstallationState(detectionInfo) == InstallationState.Installed ? InstallationState.NotInstalled : InstallationState.Installed;

        }
    }
}
