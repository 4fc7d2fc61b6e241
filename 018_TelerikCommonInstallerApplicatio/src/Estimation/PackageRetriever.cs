/*
 * Maps an install action to the packages it needs, based on the action's concrete type. Uninstall
 * actions need none. Install and update share the to-be-installed query, while modify and repair
 * each use their own filter query. The one-argument overload includes prerequisites, and the
 * estimation code calls the two-argument form with false.
 */
using System;
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.Estimation
{
    public class PackageRetriever : IPackageRetriever
    {
        private readonly IInstallPackageFiltrator packageFiltrator;

        public PackageRetriever(IInstallPackageFiltrator packageFiltrator)
        {
            this.packageFiltrator = packageFiltrator;
        }

        public IEnumerable<IInstallPackage> GetPackagesForAction(InstallActionBase productAction)
        {
            // Defaults to including prerequisites, unlike the estimation path, which asks for them
            // separately.
            return GetPackagesForAction(productAction, true);
        }

        public IEnumerable<IInstallPackage> GetPackagesForAction(InstallActionBase productAction, bool includePrerequisites)
        {
            if (productAction is Actions.UninstallAction ||
                productAction is Actions.UninstallAllAction)
            {
                // Returns an empty array rather than null, so callers can enumerate the result
                // without a check.
                return new IInstallPackage[0];
            }

            if (productAction is InstallAction ||
                productAction is UpdateAction)
            {
                // Update is treated exactly like a fresh install for package selection.
                return this.packageFiltrator.GetProductPackagesToBeInstalled(productAction.Product, includePrerequisites);
            }

            if (productAction is ModifyAction)
            {
                return this.packageFiltrator.GetProductPackagesToBeModified(productAction.Product, includePrerequisites);
            }

            if (productAction is RepairAction)
            {
                return this.packageFiltrator.GetProductPackagesToBeRepaired(productAction.Product, includePrerequisites);
            }

            // Any other action subtype ends here, and so does a null action, because every is test
            // is false for null.
            throw new InvalidOperationException("Unexpected product action.");
        }        
    }
}
