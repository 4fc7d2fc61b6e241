/*
 * Contract for estimating disk usage of a set of install actions. It gives a full estimate for an
 * install directory, install space optionally including the Windows directory, download space, and
 * a total.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.Actions;

namespace Telerik.CommonInstaller.Application.Estimation.DiskCost
{
    public interface IActionDiskSpaceEstimationHelper
    {
        DiskCostEstimate GetDiskCostEstimate(IEnumerable<InstallActionBase> productActions, string installDir);

        double GetInstallSpaceEstimate(IEnumerable<InstallActionBase> productActions, bool includeWinDirEstimate);

        double GetDownloadSpaceEstimate(IEnumerable<InstallActionBase> productActions);

        double GetTotalDiskSpaceEstimate(IEnumerable<InstallActionBase> productActions);
    }
}
