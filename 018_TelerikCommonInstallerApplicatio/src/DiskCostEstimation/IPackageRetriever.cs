/*
 * Resolves the install packages behind a single install action. The second overload also takes an
 * includePrerequisites flag.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.DiskCostEstimation
{
    public interface IPackageRetriever
    {
        IEnumerable<IInstallPackage> GetPackagesForAction(InstallActionBase productAction);
        IEnumerable<IInstallPackage> GetPackagesForAction(InstallActionBase productAction, bool includePrerequisites);
    }
}
