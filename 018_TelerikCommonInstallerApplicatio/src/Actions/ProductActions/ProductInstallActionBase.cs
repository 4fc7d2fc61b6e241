/*
 * Base for plan entries that wrap an InstallActionBase worker. The worker is produced by the
 * subclass's GetInstallAction on the first read of Action. StatusAction defaults to Install, and
 * the modify, repair and uninstall kinds override it.
 */
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.Application.Actions.ProductActions
{
    public abstract class ProductInstallActionBase : ProductAction
    {
        private InstallActionBase action;

        public ProductInstallActionBase(ProductVersion product)
            :base(product)
        {
        }

        public InstallActionBase Action
        {
            get
            {
                // The worker is created once and then reused, so any state it holds persists
                // across reads.
                if (this.action == null)
                {
                    this.action = this.GetInstallAction(this.Product);
                }

                return this.action;
            }
        }

        public virtual ProductStatusAction StatusAction
        {
            get { return ProductStatusAction.Install; }
        }

        protected abstract InstallActionBase GetInstallAction(ProductVersion product);
    }
}
