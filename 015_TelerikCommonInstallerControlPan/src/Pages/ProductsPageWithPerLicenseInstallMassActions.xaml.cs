using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.Pages
{
    /// <summary>
    /// The products page of the "PerLicenseInstallMassActions" workflow: the products page with
    /// install-all actions per licence.
    /// </summary>
    public partial class ProductsPageWithPerLicenseInstallMassActions : NavigationPageBase, IProductsPage
    {
        public ProductsPageWithPerLicenseInstallMassActions()
        {
            this.InitializeComponent();
        }
    }
}
