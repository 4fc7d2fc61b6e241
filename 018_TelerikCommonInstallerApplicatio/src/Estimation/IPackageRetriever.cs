/*
 * Contract listing the install packages an action involves; the second overload states whether
 * prerequisites are included, while the first leaves that to the implementation.
 */
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.Estimation
{
    using System.Collections.Generic;

    public interface IPackageRetriever
    {
        IEnumerable<IInstallPackage> GetPackagesForAction(InstallActionBase productAction);
     
        IEnumerable<IInstallPackage> GetPackagesForAction(InstallActionBase productAction, bool includePrerequisites);
    }
}
