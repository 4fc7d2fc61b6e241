/*
 * Session-ending window that points the user to a download page taken from the shared
 * website-links singleton, and lets them open that page in a browser or close the window.
 */
using System;
using System.Windows;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    public partial class ApplicationDeprecatedDialog : SessionEndWindow
    {
        public ApplicationDeprecatedDialog()
        {
            InitializeComponent();

            // The link target is set once here, so the click handler always opens whatever Uri
            // this line built.
            this.hyperlink.NavigateUri = new Uri(TelerikWebsiteLinks.Instance.DownloadControlPanelUri);
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            BrowserService.Instance.TryOpenUrl(this.hyperlink.NavigateUri.ToString());
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
