using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Services
{
    /// <summary>
    /// The control panel as a product of its own: its latest release, fetched once, and the action that installs
    /// it beside the products a user chose, when it is missing or older.
    /// </summary>
    public static class UtilityProductService
    {
        private static readonly object SyncRoot = new object();

        private static ProductVersion controlPanelProduct;

        private static bool isControlPanelProductRetrieved;

        public static ProductVersion ControlPanelProduct
        {
            get
            {
                lock (SyncRoot)
                {
                    if (!isControlPanelProductRetrieved)
                    {
                        controlPanelProduct = ProductService.Instance.GetControlPanel();
                        isControlPanelProductRetrieved = true;
                    }

                    return controlPanelProduct;
                }
            }
        }

        public static InstallActionBase GetControlPanelInstallAction()
        {
            var product = ControlPanelProduct;
            if (product == null || product.IsIdenticalInstalled || product.IsNewerInstalled || product.HasInstallationBlockingIssues)
            {
                return null;
            }

            return new InstallAction(product);
        }
    }
}
