/*
 * Plan entry for repairing a product: it reports Repair status and lazily creates a RepairAction
 * worker. The dependency manager matches it only with other repair actions on the same version.
 */
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.Application.Actions.ProductActions
{
    public class ProductRepairAction : ProductInstallActionBase
    {
        public ProductRepairAction(ProductVersion product)
            :base(product)
        {
        }

        public override ProductStatusAction StatusAction
        {
            get { return ProductStatusAction.Repair; }
        }

        protected override InstallActionBase GetInstallAction(ProductVersion product)
        {
            return new RepairAction(product);
        }
    }
}
