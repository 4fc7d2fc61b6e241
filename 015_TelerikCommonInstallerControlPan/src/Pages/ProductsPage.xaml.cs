using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.Pages
{
    /// <summary>
    /// The products page: lists the products with their state and actions, and queues the chosen
    /// actions for the preview page.
    /// </summary>
    public partial class ProductsPage : NavigationPageBase, IProductsPage
    {
        public ProductsPage()
        {
            this.InitializeComponent();
        }
    }
}
