/*
 * Window shown when there is no internet connection: it displays the given application name and a
 * link to the account page from the website-links singleton, which opens in a browser.
 */
using System;
using System.Windows;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    public partial class NoInternetConnectionDialog : Window
    {
        public NoInternetConnectionDialog(string applicationName)
        {
            this.InitializeComponent();
            // The name is written straight into the text block rather than bound.
            this.appNameTextBlock.Text = applicationName;
            this.hyperlink.NavigateUri = new Uri(TelerikWebsiteLinks.Instance.AccountUriString);
        }

        protected string ApplicationName { get; private set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {           
            // Opens the Uri that the constructor set, passed as a string.
            BrowserService.Instance.TryOpenUrl(this.hyperlink.NavigateUri.ToString());
        }
    }
}
