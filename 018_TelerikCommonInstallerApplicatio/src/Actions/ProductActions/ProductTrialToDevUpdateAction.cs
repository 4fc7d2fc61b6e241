/*
 * Trial-to-dev update entry: it builds an InstallAction with the flag true, unlike
 * ProductInstallAction, and keeps the inherited Install status.
 */
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.Application.Actions.ProductActions
{
    public class ProductTrialToDevUpdateAction : ProductInstallActionBase
    {
        public ProductTrialToDevUpdateAction(ProductVersion product) 
            :base(product)
        { 
        }

        protected override InstallActionBase GetInstallAction(ProductVersion product)
        {
            return new InstallAction(product, true);
        }
    }
}
