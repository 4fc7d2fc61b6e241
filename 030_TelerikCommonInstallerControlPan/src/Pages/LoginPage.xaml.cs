using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.CommonInstaller.ControlPanel.Pages
{
    /// <summary>
    /// Interaction logic for LoginPage.xaml
    /// </summary>
    public partial class LoginPage : NavigationPageBase
    {
        public LoginPage()
        {
            this.InitializeComponent();
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            button.Focus();
        }

        /// <summary>
        /// A password box does not bind its password, so the form's password field is set here.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((ViewModels.LoginPageViewModel)this.DataContext).LoginForm.PasswordField.Value = this.passwordBox.Password;
        }
    }
}
