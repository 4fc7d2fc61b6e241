/*
 * Defines per-package estimates: a download figure, and an install figure with an
 * includeWinDirEstimate flag.
 */
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.DiskCostEstimation
{
    public interface IPackageDiskSpaceEstimationHelper
    {
        double GetDownloadEstimate(IInstallPackage package);
        double GetInstallEstimate(IInstallPackage package, bool includeWinDirEstimate);
    }
}
