/*
 * Contract turning a set of install actions into per-package estimates.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.Actions;

namespace Telerik.CommonInstaller.Application.Estimation
{
    public interface IPackageEstimationRetriever
    {
        IEnumerable<IPackageEstimate> GetEstimationsPerPackage(IEnumerable<InstallActionBase> installActions);
    }
}
