/*
 * Immutable record of one package in an installation estimate: its installer name, its product and
 * group, the names of packages that depend on it, and its download and install size estimates.
 * PackageEstimationRetriever gives prerequisites a null product name, the group "PREREQUISITES"
 * and a non-empty dependent list, and gives product packages an empty list.
 */
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Application.DiskCostEstimation
{
    public class PackageEstimate : IPackageEstimate
    {
        public PackageEstimate(string packageName, string productName, string productGroupName, IEnumerable<string> dependentPackages, double downloadEstimate, double installEstimate, PackageType packageType)
        {
            this.Name = packageName;
            this.ProductName = productName;
            this.ProductGroupName = productGroupName;
            this.DependentPackages = dependentPackages;
            this.DownloadEstimate = downloadEstimate;
            this.InstallEstimate = installEstimate;
            this.PackageType = packageType;
        }

        public string Name { get; private set; }

        public string ProductName { get; private set; }

        public string ProductGroupName { get; private set; }

        public IEnumerable<string> DependentPackages { get; private set; }

        public double DownloadEstimate { get; private set; }

        public double InstallEstimate { get; private set; }

        public PackageType PackageType { get; private set; }
    }
}
