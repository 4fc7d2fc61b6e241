/*
 * Code-behind for the products preview navigation page; its constructor calls InitializeComponent,
 * which builds the page from its XAML markup, and the class holds no further logic.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.ControlPanel.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.Pages
{
    /// <summary>
    /// Interaction logic for ProductsPreviewPage.xaml
    /// </summary>
    public partial class ProductsPreviewPage : NavigationPageBase
    {
        public ProductsPreviewPage()
        {
            InitializeComponent();
        }
    }
}
