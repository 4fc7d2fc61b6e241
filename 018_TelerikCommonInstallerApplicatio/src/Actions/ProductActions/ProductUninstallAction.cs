/*
 * Plan entry for removing one product version: it reports Uninstall status and lazily creates an
 * UninstallAction worker. The dependency manager triggers these when an install conflicts with
 * their product or, unless parallel versions are kept, supersedes a parallel previous version.
 */
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.Application.Actions.ProductActions
{
    public class ProductUninstallAction : ProductInstallActionBase
    {
        public ProductUninstallAction(ProductVersion product)
            : base(product)
        {
        }

        public override ProductStatusAction StatusAction
        {
            get { return ProductStatusAction.Uninstall; }
        }

        protected override InstallActionBase GetInstallAction(ProductVersion product)
        {
            return new UninstallAction(product);
        }
    }
}
