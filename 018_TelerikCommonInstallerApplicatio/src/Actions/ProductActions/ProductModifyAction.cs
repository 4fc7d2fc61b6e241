/*
 * Plan entry for modifying a product: it reports Modify status and lazily creates a ModifyAction
 * worker. The dependency manager matches it only with other modify actions on the same version.
 */
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.Application.Actions.ProductActions
{
    public class ProductModifyAction : ProductInstallActionBase
    {
        public ProductModifyAction(ProductVersion product)
            : base(product)
        {
        }

        public override ProductStatusAction StatusAction
        {
            get { return ProductStatusAction.Modify; }
        }

        protected override InstallActionBase GetInstallAction(ProductVersion product)
        {
            return new ModifyAction(product);
        }
    }
}
