/*
 * Builds a size estimate for every package that a set of install actions touches, with
 * prerequisites listed first. Each action is turned into its product's packages with prerequisites
 * left out. Each package is then asked for prerequisites that are missing and not blocked, and
 * these are grouped into a map from each prerequisite to the packages that need it. Prerequisite
 * estimates carry their dependents' names, and product estimates follow in action order. All sizes
 * come from the disk space helper with the Windows directory estimate included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Estimation.DiskCost;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.Estimation
{
    public class PackageEstimationRetriever : IPackageEstimationRetriever
    {
        /// <summary>
        /// Keeps an action's product next to the packages found for it, so that each package
        /// estimate can carry the product name and group.
        /// </summary>
        private class ProductPackageInfo
        {
            public ProductVersion Product { get; set; }
            public IEnumerable<IInstallPackage> Packages { get; set; }
        }

        private readonly IPackageRetriever packageRetriever;
        private readonly IPackageDiskSpaceEstimationHelper diskSpaceEstimationHelper;
        private readonly IPrerequisitesHelper prerequisitesHelper;

        public PackageEstimationRetriever(IPackageRetriever packageRetriever,
                                          IPackageDiskSpaceEstimationHelper diskSpaceEstimationHelper,
                                          IPrerequisitesHelper prerequisitesHelper)
        {
            this.packageRetriever = packageRetriever;
            this.diskSpaceEstimationHelper = diskSpaceEstimationHelper;
            this.prerequisitesHelper = prerequisitesHelper;
        }

        public IEnumerable<IPackageEstimate> GetEstimationsPerPackage(IEnumerable<InstallActionBase> installActions)
        {
            // Passing false leaves prerequisites out of the package lists, because they are
            // collected separately and must each appear once. ToArray fixes the ProductPackageInfo
            // objects, so both later passes see the same instances and GetPackagesForAction runs
            // once per action.
            var productsPackages = installActions.Select(ia => new ProductPackageInfo { Product = ia.Product, Packages = this.packageRetriever.GetPackagesForAction(ia, false) }).ToArray();
            return GetEstimationsFromProductPackageInfos(productsPackages);
        }

        private IEnumerable<IPackageEstimate> GetEstimationsFromProductPackageInfos(IEnumerable<ProductPackageInfo> productPackageInfos)
        {
            List<IPackageEstimate> estimates = new List<IPackageEstimate>();
            // Built before any estimate is added, so prerequisite estimates come before product
            // estimates in the result.
            var prerequisitesToPackages = GetPrerequisiteToPackagesMap(productPackageInfos);
            foreach (var prerequisiteWithPackages in prerequisitesToPackages)
            {
                // The map below creates each key with one package already in its list, so this
                // only trips if that rule is broken.
                if (prerequisiteWithPackages.Value.Count == 0)
                {
                    throw new Exception("Every prerequisite should have dependent packages.");
                }

                // Example: if packages A and B both lack prerequisite P, one estimate named P
                // lists A and B as dependents. Its sizes are counted once, not once per dependent.
                estimates.Add(new PackageEstimate(
                    prerequisiteWithPackages.Key.Installer.Name,
                    null,
                    "PREREQUISITES", 
                    prerequisiteWithPackages.Value.Select(p => p.Installer.Name).ToArray(), 
                    this.diskSpaceEstimationHelper.GetDownloadSpaceEstimate(prerequisiteWithPackages.Key), 
                    this.diskSpaceEstimationHelper.GetInstallSpaceEstimate(prerequisiteWithPackages.Key, includeWinDirEstimate: true),
                    PackageType.Prerequisite));
            }

            // Every product package gets its own estimate, including those that caused
            // prerequisite entries. Their dependent list is always empty.
            foreach (ProductPackageInfo info in productPackageInfos)
            {
                foreach (var package in info.Packages)
                {
                    estimates.Add(new PackageEstimate(
                        package.Installer.Name,
                        info.Product.Name,
                        info.Product.Group,
                        new string[0],
                        this.diskSpaceEstimationHelper.GetDownloadSpaceEstimate(package),
                        this.diskSpaceEstimationHelper.GetInstallSpaceEstimate(package, includeWinDirEstimate: true),
                        PackageType.Product));
                }
            }

            return estimates;
        }

        /// <summary>
        /// Keys compare by the package type's own Equals and GetHashCode. A prerequisite reported
        /// by several packages merges into one entry only when those instances count as equal.
        /// </summary>
        private Dictionary<IInstallPackage, IList<IInstallPackage>> GetPrerequisiteToPackagesMap(IEnumerable<ProductPackageInfo> productPackageInfos)
        {
            Dictionary<IInstallPackage, IList<IInstallPackage>> prerequisitesToPackages = new Dictionary<IInstallPackage, IList<IInstallPackage>>();
            // A package that two actions both return is visited twice, and then appears twice in
            // each of its prerequisites' lists.
            foreach (IInstallPackage package in productPackageInfos.SelectMany(pc => pc.Packages).ToArray())
            {
                // Takes a snapshot of the helper's result before the map is changed.
                foreach (var prerequisite in this.prerequisitesHelper.GetMissingNotBlockedPrerequisites(package).ToArray())
                {
                    if (!prerequisitesToPackages.ContainsKey(prerequisite))
                    {
                        var packageLst = new List<IInstallPackage>();
                        packageLst.Add(package);
                        prerequisitesToPackages.Add(prerequisite, packageLst);
                    }
                    else
                    {
                        prerequisitesToPackages[prerequisite].Add(package);
                    }
                }
            }
            return prerequisitesToPackages;
        }
    }
}
