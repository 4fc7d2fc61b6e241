/*
 * Contract selecting which of a product's packages an operation touches: packages to install,
 * modify or repair, plus packages removed during a modify. Each of the first three selections has
 * an overload stating whether prerequisites count.
 */
using Telerik.CommonInstaller.DataModels.Interfaces;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Application
{
    public interface IInstallPackageFiltrator
    {
        IEnumerable<IInstallPackage> GetProductPackagesToBeInstalled(DataModel.IInstallable product);

        IEnumerable<IInstallPackage> GetProductPackagesToBeInstalled(DataModel.IInstallable product, bool includePrerequisites);

        IEnumerable<IInstallPackage> GetProductPackagesToBeModified(DataModel.IInstallable product);

        IEnumerable<IInstallPackage> GetProductPackagesToBeModified(DataModel.IInstallable product, bool includePrerequisites);

        IEnumerable<IInstallPackage> GetProductPackagesToBeRepaired(DataModel.IInstallable product);

        IEnumerable<IInstallPackage> GetProductPackagesToBeRepaired(DataModel.IInstallable product, bool includePrerequisites);

        /// <summary>
        /// Unlike the three selections above, this one has no prerequisite overload.
        /// </summary>
        IEnumerable<IInstallPackage> GetProductPackagesToBeRemovedDuringModify(DataModel.IInstallable product);
    }
}
