/*
 * Turns a set of install actions into a flat list of package size estimates, one per prerequisite
 * and one per product package. GetInstallationDetails asks the package retriever for each action's
 * packages without prerequisites. AggregatePackageInfo then collects the missing, not blocked
 * prerequisites of all those packages, maps each prerequisite to the packages that need it, and
 * emits it once. After that it emits every product package with its product's name and group.
 * Sizes for each package come from the disk space estimation helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataModels.Driver.Interfaces.InstallData.InstallConditions;
using Telerik.CommonInstaller.DataModels.Enums;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.DataModels.Interfaces.InstallData;

namespace Telerik.CommonInstaller.Application.DiskCostEstimation
{
    public class PackageEstimationRetriever : IPackageEstimationRetriever
    {
        private readonly IPackageRetriever packageRetriever;
        private readonly IPackageDiskSpaceEstimationHelper diskSpaceEstimationHelper;
        private readonly IPrerequisitesHelper prerequisitesHelper;

        public PackageEstimationRetriever(IPackageRetriever packageRetriever, IPackageDiskSpaceEstimationHelper diskSpaceEstimationHelper, IPrerequisitesHelper prerequisitesHelper)
        {
            this.packageRetriever = packageRetriever;
            this.diskSpaceEstimationHelper = diskSpaceEstimationHelper;
            this.prerequisitesHelper = prerequisitesHelper;
        }

        public IEnumerable<IPackageEstimate> GetInstallationDetails(IEnumerable<InstallActionBase> installActions)
        {
            // ToArray calls the retriever once per action; the resulting list is enumerated twice
            // later, once for prerequisites and once for product packages.
            return AggregatePackageInfo(installActions.Select(
                ia =>
                new ProductPackageInfo
                {
                    Product = ia.Product,
                    Packages = this.packageRetriever.GetPackagesForAction(ia, false)
                }
            ).ToArray());
}

        private IEnumerable<IPackageEstimate> AggregatePackageInfo(IEnumerable<ProductPackageInfo> productPackageInfos)
        {
            List<IPackageEstimate> installationInfos = new List<IPackageEstimate>();
            Dictionary<IInstallPackage, IList<IInstallPackage>> prerequisitePackageMap =
                GetPrerequisiteToPackagesMap(productPackageInfos);

            foreach (KeyValuePair<IInstallPackage, IList<IInstallPackage>> prerequisitePackageMapping in prerequisitePackageMap)
            {
                // Cannot occur with the map built below, since an entry is created only together
                // with its first dependent package.
                if (prerequisitePackageMapping.Value.Count == 0)
                {
                    throw new Exception("Every prerequisite should have dependent packages.");
                }
                // For example, if packages A and B both miss prerequisite P, P gets a single
                // estimate that lists the installer names of A and B as dependents.
                installationInfos.Add(new PackageEstimate(prerequisitePackageMapping.Key.Installer.Name, null, "PREREQUISITES", prerequisitePackageMapping.Value.Select(p => p.Installer.Name).ToArray(),
                    this.diskSpaceEstimationHelper.GetDownloadEstimate(prerequisitePackageMapping.Key),
                    this.diskSpaceEstimationHelper.GetInstallEstimate(prerequisitePackageMapping.Key, true), PackageType.Prerequisite));
            }

            foreach (ProductPackageInfo productPackageInfo in productPackageInfos)
            {
                foreach (IInstallPackage product in productPackageInfo.Packages)
                {
                    installationInfos.Add(new PackageEstimate(product.Installer.Name, productPackageInfo.Product.Name, productPackageInfo.Product.Group, new string[] { },
                    this.diskSpaceEstimationHelper.GetDownloadEstimate(product),
                    this.diskSpaceEstimationHelper.GetInstallEstimate(product, true), PackageType.Product));
                }

            }
     
            return installationInfos;
        }

        /// <summary>
        /// Keys use the package's own equality, so a prerequisite is merged across packages only
        /// when the helper returns equal instances for it. A package listed under two actions is
        /// added to each of its prerequisites' lists twice.
        /// </summary>
        private Dictionary<IInstallPackage, IList<IInstallPackage>> GetPrerequisiteToPackagesMap(IEnumerable<ProductPackageInfo> productPackageInfos)
        {
            Dictionary<IInstallPackage, IList<IInstallPackage>> map = new Dictionary<IInstallPackage, IList<IInstallPackage>>();
            
            foreach (var package in productPackageInfos.SelectMany(pc => pc.Packages).ToArray())
            {
                var missingPrerequisites = this.prerequisitesHelper.GetMissingNotBlockedPrerequisites(package).ToArray();
                foreach (IInstallPackage prerequisite in missingPrerequisites)
                {
                    if (!map.ContainsKey(prerequisite))
                    {
                        List<IInstallPackage> nextPackagesList = new List<IInstallPackage>();
                        nextPackagesList.Add(package);
                        map.Add(prerequisite, nextPackagesList);
                    }
                    else
                    {
                        map[prerequisite].Add(package);
                    }
                }
            }

            return map;
        }

        /// <summary>
        /// Links the product of one action to the packages retrieved for it.
        /// </summary>
        private class ProductPackageInfo
        {
            public ProductVersionBase Product { get; set; }

            public IEnumerable<IInstallPackage> Packages { get; set; }
        }
    }
}
