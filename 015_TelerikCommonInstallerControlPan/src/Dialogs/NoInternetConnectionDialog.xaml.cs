/*
 * Displays a dialog showing the given application name, with a hyperlink to the account URI that
 * opens through the browser service and a button that closes the window.
 */
namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using global::Telerik.CommonInstaller.Application;
    using global::Telerik.CommonInstaller.Application.Services;
    /// <summary>
    /// Interaction logic for NoInternetConnectionDialog.xaml
    /// </summary>
    public partial class NoInternetConnectionDialog : Window
    {
        public NoInternetConnectionDialog(string applicationName)
        {
            InitializeComponent();

            this.appNameTextBlock.Text = applicationName;
            // The link target comes from the shared website-links instance, and Hyperlink_Click
            // reads it back from NavigateUri.
            this.hyperlink.NavigateUri = new Uri(TelerikWebsiteLinks.Instance.AccountUriString);
        }

        protected string ApplicationName
        {
            get;
            private set;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            BrowserService.Instance.TryOpenUrl(this.hyperlink.NavigateUri.ToString());
        }
    }
}
