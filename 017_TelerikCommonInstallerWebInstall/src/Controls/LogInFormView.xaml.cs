/*
 * Code-behind that loads the form's XAML-defined layout. A password box does not bind, so its
 * handler hands each change to the form's password field.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class LogInFormView : UserControl
    {
        public LogInFormView()
        {
            this.InitializeComponent();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((LoginFormViewModel)this.DataContext).PasswordField.Value = ((PasswordBox)sender).Password;
        }
    }
}
