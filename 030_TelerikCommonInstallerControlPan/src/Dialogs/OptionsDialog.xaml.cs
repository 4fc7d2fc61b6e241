using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    public partial class OptionsDialog : Window, IView
    {   
        public OptionsDialog()
        {
            this.InitializeComponent();
        }

        void IView.Close()
        {
            this.Close();
        }

        /// <summary>
        /// A password box does not bind its password, so the proxy and NuGet passwords are set here.
        /// </summary>
        private void OnProxyPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((ViewModels.OptionsDialogViewModel)this.DataContext).ProxySettingsSectionViewModel.Password = this.proxyPasswordBox.Password;
        }

        private void OnNuGetPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((ViewModels.OptionsDialogViewModel)this.DataContext).NuGetSettingsViewModel.Password = this.nuGetPasswordBox.Password;
        }
    }
}
