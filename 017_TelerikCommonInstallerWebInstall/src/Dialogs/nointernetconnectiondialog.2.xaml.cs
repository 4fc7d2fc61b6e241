using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    public partial class NoInternetConnectionDialog : Window
    {
        /// <summary>
        /// Shows the product name and links to the offline installers page.
        /// </summary>
        public NoInternetConnectionDialog(string applicationName)
        {
            InitializeComponent();
            this.appNameTextBlock.Text = applicationName;
            // Throws a UriFormatException here if the configured offline installers address is not
            // an absolute URI.
            this.hyperlink.NavigateUri = new System.Uri(TelerikWebsiteLinks.Instance.OfflineInstallersUri);
        }

        protected string ApplicationName { get; private set; }
        
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// WPF hyperlinks outside a navigation host do not open their target by themselves, so the
        /// click opens it explicitly.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            BrowserService.Instance.TryOpenUrl(this.hyperlink.NavigateUri.ToString());
        }
    }
}
