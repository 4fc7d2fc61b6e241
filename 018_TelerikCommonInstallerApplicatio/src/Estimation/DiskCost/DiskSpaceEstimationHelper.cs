/*
 * Estimates the disk space that install actions need, in megabytes, split between the download
 * folder, the chosen install folder and the Windows folder's drive. Each action is mapped to its
 * packages, and packages shared by several actions are counted once through Distinct. A package's
 * download size is its source size in bytes divided by 1024 × 1024. Its installer estimate goes to
 * the install folder if the installer has any install-location field, otherwise to the default
 * drive. With includeWinDirEstimate set, the source size is also added again to the default drive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.Estimation.DiskCost
{
    public class DiskSpaceEstimationHelper : IActionDiskSpaceEstimationHelper, IPackageDiskSpaceEstimationHelper
    {
        private const string WinDirEnvironmentVariable = "windir";
        /// <summary>
        /// Declared as double so the division yields fractional megabytes; for example, 52428800
        /// bytes / 1048576 = 50.
        /// </summary>
        private const double BytesPerMByte = 1024 * 1024;

        private readonly IPackageRetriever packageRetriever;
        private readonly IFieldRepository fieldRepository;

        public DiskSpaceEstimationHelper(IFieldRepository repository, IPackageRetriever packageRetriever)
        {
            fieldRepository = repository;
            this.packageRetriever = packageRetriever;
        }

        public DiskCostEstimate GetDiskCostEstimate(IEnumerable<InstallActionBase> productActions, string installDir)
        {
            var downloadSpaceEstimation = GetDownloadSpaceEstimate(productActions);
            var installationSpaceEstimationInfo = GetInstallEstimateInfo(productActions, true);

            var diskCostEstimateBuilder = new DiskCostEstimateBuilder();
            // The three buckets go to the download folder, the target folder and the drive holding
            // the "windir" folder.
            diskCostEstimateBuilder.AddCost(InstallationHelper.Instance.DownloadDir, downloadSpaceEstimation);
            diskCostEstimateBuilder.AddCost(installDir, installationSpaceEstimationInfo.CustomDriveEstimation);
            // The default-drive figure is charged to the path in the "windir" environment
            // variable.
            diskCostEstimateBuilder.AddCost(Environment.GetEnvironmentVariable(WinDirEnvironmentVariable), installationSpaceEstimationInfo.DefaultDriveEstimation);

            return diskCostEstimateBuilder.GetDiskCostEstimate();
        }

        public double GetInstallSpaceEstimate(IEnumerable<InstallActionBase> productActions, bool includeWinDirEstimate)
        {
            // Distinct relies on package equality, so a package returned for two actions is summed
            // once.
            var packages = productActions.SelectMany(pa => packageRetriever.GetPackagesForAction(pa)).Distinct();
            return packages.Sum(p => GetInstallSpaceEstimate(p, includeWinDirEstimate));
        }

        public double GetInstallSpaceEstimate(IInstallPackage package, bool includeWinDirEstimate)
        {
            var installationInfo = GetInstallEstimateInfo(package, includeWinDirEstimate);
            return installationInfo.TotalEstimation;
        }

        public double GetDownloadSpaceEstimate(IEnumerable<InstallActionBase> productActions)
        {
            var packages = productActions.SelectMany(pa => packageRetriever.GetPackagesForAction(pa)).Distinct();
            return packages.Sum(p => GetDownloadSpaceEstimate(p));
        }

        public double GetDownloadSpaceEstimate(IInstallPackage package)
        {
            // Only the source package size is used; the installer's own estimate is not part of
            // the download figure.
            return package.SourceInfo.RequiredSpaceInBytes / BytesPerMByte;
        }

        /// <summary>
        /// The source size is counted twice here, once as download and once in the Windows-folder
        /// part of the install estimate. For a 50 MB source and an installer estimate of 200, the
        /// total is 50 + (200 + 50) = 300.
        /// </summary>
        public double GetTotalDiskSpaceEstimate(IEnumerable<InstallActionBase> productActions)
        {
            var downloadSpaceEstimate = GetDownloadSpaceEstimate(productActions);
            var installSpaceEstimate = GetInstallSpaceEstimate(productActions, true);
            return downloadSpaceEstimate + installSpaceEstimate;
        }

        private InstallationEstimationInfo GetInstallEstimateInfo(IEnumerable<InstallActionBase> productActions, bool includeWinDirEstimate)
        {
            var packages =  productActions.SelectMany(pa => packageRetriever.GetPackagesForAction(pa)).Distinct();
            return GetInstallEstimateInfo(packages, includeWinDirEstimate);
        }

        private InstallationEstimationInfo GetInstallEstimateInfo(IEnumerable<IInstallPackage> packages, bool includeWinDirEstimate)
        {
            var installationEstimateInfo = new InstallationEstimationInfo();
            foreach (var package in packages)
            {
                var estimateInfo = GetInstallEstimateInfo(package, includeWinDirEstimate);
                installationEstimateInfo.CustomDriveEstimation += estimateInfo.CustomDriveEstimation;
                installationEstimateInfo.DefaultDriveEstimation += estimateInfo.DefaultDriveEstimation;
            }
            return installationEstimateInfo;
        }

        private InstallationEstimationInfo GetInstallEstimateInfo(IInstallPackage package, bool includeWinDirEstimate)
        {
            var installEstimateInfo = new InstallationEstimationInfo();
            // Any install-location field among the installer's fields means the user picks the
            // target, so the installer estimate goes to that drive.
            if (fieldRepository.GetInstallFields(package.Installer).Any(f => f is IInstallLocationField))
            {
                installEstimateInfo.CustomDriveEstimation += package.Installer.RequiredSpaceEstimate;
            }
            else
            {
                installEstimateInfo.DefaultDriveEstimation += package.Installer.RequiredSpaceEstimate;
            }

            if (includeWinDirEstimate)
            {
                // The source size is added to the default drive on top of the installer estimate.
                installEstimateInfo.DefaultDriveEstimation += package.SourceInfo.RequiredSpaceInBytes / BytesPerMByte;
            }

            return installEstimateInfo;
        }

        /// <summary>
        /// Accumulates per-drive totals; the default and custom buckets start at zero and are
        /// summed over the packages.
        /// </summary>
        private class InstallationEstimationInfo
        {
            public double DefaultDriveEstimation { get; set; }

            public double CustomDriveEstimation { get; set; }

            public double TotalEstimation => DefaultDriveEstimation + CustomDriveEstimation;
        }
    }
}
