/*
 * Turns a set of install actions into a sequence of IPackageEstimate entries.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.Actions;

namespace Telerik.CommonInstaller.Application.DiskCostEstimation
{
    public interface IPackageEstimationRetriever
    {
        IEnumerable<IPackageEstimate> GetInstallationDetails(IEnumerable<InstallActionBase> installActions);
    }
}
