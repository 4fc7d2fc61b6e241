/*
 * Code-behind for the installation progress navigation page; the constructor's InitializeComponent
 * call builds the page from its XAML markup before it is shown.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.Pages
{
    public partial class InstallationProgressPage : NavigationPageBase
    {
        public InstallationProgressPage()
        {
            InitializeComponent();
        }

        private void NavigationPageBase_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
