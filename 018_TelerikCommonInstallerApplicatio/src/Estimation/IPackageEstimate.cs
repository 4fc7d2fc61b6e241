/*
 * Read-only estimate for one package: its name, product and group names, dependent-package names,
 * download and install sizes and times, and whether it is a product or a prerequisite.
 */
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Application.Estimation
{
    public interface IPackageEstimate
    {
        string Name { get; }

        string ProductName { get; }

        string ProductGroupName { get; }

        IEnumerable<string> DependentPackages { get; }

        double DownloadEstimate { get; }

        double DownloadTimeEstimate { get; }

        double InstallTimeEstimate { get; }

        double InstallEstimate { get; }

        PackageType PackageType { get; }
    }
}
