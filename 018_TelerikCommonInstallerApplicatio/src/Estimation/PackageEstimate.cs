/*
 * Holds the estimated download and install sizes for one package. It also records the package's
 * product and group names, the names of packages that depend on it, and whether it is a product
 * package or a prerequisite. The constructor sets the values and the setters are private, so they
 * cannot change afterwards.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.Estimation.DiskCost;

namespace Telerik.CommonInstaller.Application.Estimation
{
    public class PackageEstimate : IPackageEstimate
    {
        public PackageEstimate(string packageName, string productName, string productGroupName, IEnumerable<string> dependentPackages, double downloadEstimate, double installEstimate, PackageType packageType)
        {
            Name = packageName;
            // The estimation retriever passes null here for prerequisites, which belong to no
            // single product.
            ProductName = productName;
            // Prerequisites get the literal group PREREQUISITES, so consumers can group them apart
            // from real product groups.
            ProductGroupName = productGroupName;
            // Stored as given, without a copy. The retriever passes an empty array for product
            // packages and the dependent installer names for prerequisites.
            DependentPackages = dependentPackages;
            DownloadEstimate = downloadEstimate;
            InstallEstimate = installEstimate;
            // Tells prerequisite entries apart from product entries without parsing the group
            // name.
            PackageType = packageType;
        }

        public string Name
        {
            get;
            private set;
        }

        public string ProductName
        {
            get;
            private set;
        }

        public string ProductGroupName
        {
            get;
            private set;
        }

        public IEnumerable<string> DependentPackages
        {
            get;
            private set;
        }

        public double DownloadEstimate
        {
            get;
            private set;
        }

        public double InstallEstimate
        {
            get;
            private set;
        }

        public PackageType PackageType
        {
            get;
            private set;
        }

        public double DownloadTimeEstimate
        {
            get;
            private set;
        }

        public double InstallTimeEstimate
        {
            get;
            private set;
        }
    }
}
