/*
 * Code-behind for the product-selection page; its constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.WebInstaller.Pages
{
    public partial class ProductsSelectionPage : NavigationPageBase
    {
        public ProductsSelectionPage()
        {
            InitializeComponent();
        }
    }
}
