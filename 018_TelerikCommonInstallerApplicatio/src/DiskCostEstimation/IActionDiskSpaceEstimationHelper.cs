/*
 * Defines disk-space estimates for a set of install actions: a combined DiskCostEstimate, an
 * install figure with an includeWinDirEstimate flag, a download figure and a total.
 */
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Application.DiskCostEstimation
{
    public interface IActionDiskSpaceEstimationHelper
    {
        DiskCostEstimate GetDiskCostEstimate(IEnumerable<Actions.InstallActionBase> productActions);
        double GetInstallEstimate(IEnumerable<Actions.InstallActionBase> productActions, bool includeWinDirEstimate);
        double GetDownloadEstimate(IEnumerable<Actions.InstallActionBase> productActions);
        double GetTotalDiskSpaceEstimate(IEnumerable<Actions.InstallActionBase> productActions);
    }
}
