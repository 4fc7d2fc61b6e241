/*
 * Code-behind for a navigation page whose constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.Pages
{
    public partial class HomeOrProductsRedirectionPage : NavigationPageBase
    {
        public HomeOrProductsRedirectionPage()
        {
            InitializeComponent();
        }
    }
}
