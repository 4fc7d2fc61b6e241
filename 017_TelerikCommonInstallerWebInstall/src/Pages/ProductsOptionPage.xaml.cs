/*
 * Code-behind for the products-option page; its constructor only loads the page's XAML content
 * through InitializeComponent.
 */
using System.Windows.Controls;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.WebInstaller.Pages
{
    public partial class ProductsOptionPage : NavigationPageBase
    {
        public ProductsOptionPage()
        {
            InitializeComponent();
        }
    }
}
