/*
 * Per-package counterpart to the action estimator, returning download space and install space, the
 * latter optionally including Windows directory usage.
 */
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.Estimation.DiskCost
{
    public interface IPackageDiskSpaceEstimationHelper
    {
        double GetDownloadSpaceEstimate(IInstallPackage package);

        double GetInstallSpaceEstimate(IInstallPackage package, bool includeWinDirEstimate);
    }
}
