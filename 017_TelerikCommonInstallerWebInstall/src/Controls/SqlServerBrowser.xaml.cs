/*
 * Code-behind that loads the XAML layout. A password box does not bind, so its handler hands each
 * change to the SQL Server field's password.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class SqlServerBrowser : UserControl
    {
        public SqlServerBrowser()
        {
            this.InitializeComponent();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((SqlServerFieldViewModel)this.DataContext).Password = ((PasswordBox)sender).Password;
        }
    }
}
