/*
 * Uninstall-all entry backed by an UninstallAllAction worker. It keeps the inherited Install
 * status, and the dependency manager matches it with every plain uninstall action.
 */
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.Application.Actions.ProductActions
{
    public class ProductUninstallAllAction : ProductInstallActionBase
    {
        public ProductUninstallAllAction(ProductVersion product)
            : base(product)
        {
        }

        protected override InstallActionBase GetInstallAction(ProductVersion product)
        {
            return new UninstallAllAction(product);
        }
    }
}
