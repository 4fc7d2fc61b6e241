/*
 * Maps an install action to the packages it will touch, delegating to the package filtrator
 * according to the kind of action.
 */
using System;
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.DataModels.Enums;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.DiskCostEstimation
{
    public class PackageRetriever : IPackageRetriever
    {
        private readonly IInstallPackageFiltrator packageFiltrator;


        public PackageRetriever(IInstallPackageFiltrator packageFiltrator)
        {
            this.packageFiltrator = packageFiltrator;
        }

        /// <summary>
        /// Convenience overload that always includes prerequisites.
        /// </summary>
        public IEnumerable<IInstallPackage> GetPackagesForAction(InstallActionBase productAction)
        {
            return this.GetPackagesForAction(productAction, true);
        }

        /// <summary>
        /// Uninstall installs no packages, so it yields an empty array. Install and update share
        /// the same filter, while modify and repair each use their own. Any other action type
        /// throws, so a new action kind must be added here before estimates can be built for it.
        /// </summary>
        public IEnumerable<IInstallPackage> GetPackagesForAction(InstallActionBase productAction, bool includePrerequisites)
        {
            if (productAction is UninstallAction)
            {
                return new IInstallPackage[] { };
            }
            else if (productAction is InstallAction || productAction is UpdateAction)
            {
                return this.packageFiltrator.GetProductPackagesToBeInstalled(productAction.Product, includePrerequisites);
            }
            else if (productAction is ModifyAction)
            {
                return this.packageFiltrator.GetProductPackagesToBeModified(productAction.Product, includePrerequisites);
            }
            else if (productAction is RepairAction)
            {
                return this.packageFiltrator.GetProductPackagesToBeRepaired(productAction.Product, includePrerequisites);
            }
            else
            {
                throw new InvalidOperationException("Unexpected product action.");
            }
        }
    }
}
