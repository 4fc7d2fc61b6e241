/*
 * Window shown when there is no internet connection. It shows the application name and links to
 * the offline installers page. The hyperlink handler opens that page in the browser, and the
 * button only closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    public partial class NoInternetConnectionDialog : Window
    {
        public NoInternetConnectionDialog(string applicationName)
        {
            InitializeComponent();

            appNameTextBlock.Text = applicationName;
            // Parsing the configured link into a Uri throws during construction if the link is
            // malformed.
            hyperlink.NavigateUri = new System.Uri(Telerik.CommonInstaller.Application.TelerikWebsiteLinks.Instance.OfflineInstallersUri);
        }

        protected string ApplicationName { get; private set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Opens the address the constructor stored in the hyperlink.
            BrowserService.Instance.TryOpenUrl(hyperlink.NavigateUri.ToString());
        }
    }
}
