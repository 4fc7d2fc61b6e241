/*
 * Update entry backed by an UpdateAction worker; it keeps the inherited Install status and matches
 * installs and trial-to-dev updates of the same version.
 */
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Actions.ProductActions
{
    public class ProductUpdateAction : ProductInstallActionBase
    {
        public ProductUpdateAction(ProductVersion product)
            :base(product)
        {
        }

        protected override InstallActionBase GetInstallAction(ProductVersion product)
        {
            return new UpdateAction(product);
        }
    }
}
