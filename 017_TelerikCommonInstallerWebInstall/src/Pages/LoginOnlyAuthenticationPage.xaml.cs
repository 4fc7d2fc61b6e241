/*
 * Code-behind for the login-only page; it loads its XAML and focuses buttons when they are
 * clicked.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.WebInstaller.Pages
{
    public partial class LoginOnlyAuthenticationPage : NavigationPageBase
    {
        public LoginOnlyAuthenticationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gives the clicked button keyboard focus; any sender other than a Button fails the cast.
        /// </summary>
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            ((Button)sender).Focus();
        }
    }
}
