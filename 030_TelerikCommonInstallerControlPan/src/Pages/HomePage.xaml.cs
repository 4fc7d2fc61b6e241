/*
 * Code-behind for the home navigation page; the constructor builds the page from its XAML markup
 * and no other logic lives here.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.Pages
{
    /// <summary>
    /// Interaction logic for HomePage.xaml
    /// </summary>
    public partial class HomePage : NavigationPageBase
    {
        public HomePage()
        {
            this.InitializeComponent();
        }
    }
}
