/*
 * Read-only estimate for one package: its name, product and product group names, dependent package
 * names, download and install figures, and its PackageType.
 */
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Application.DiskCostEstimation
{
    public interface IPackageEstimate
    {
        string Name { get; }
        string ProductName { get; }
        string ProductGroupName { get; }
        IEnumerable<string> DependentPackages { get; }
        double DownloadEstimate { get; }
        double InstallEstimate { get; }
        PackageType PackageType { get; }
    }
}
