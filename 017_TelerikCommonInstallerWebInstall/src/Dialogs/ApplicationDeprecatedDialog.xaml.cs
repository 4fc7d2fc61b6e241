/*
 * Window shown when this installer version is retired. It gives the user two ways out, closing or
 * downloading, and both handlers close the window themselves.
 */
using System;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using System.Windows;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    public partial class ApplicationDeprecatedDialog : SessionEndWindow
    {
        public ApplicationDeprecatedDialog()
        {
            InitializeComponent();
        }

        #region Button events

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DownloadButton_Click(object sender, RoutedEventArgs e)
        {
            //open the web page that contains the latest version of the installer
            var downloadUri = new Uri(TelerikWebsiteLinks.Instance.DownloadProductsPageUri).ToString(); //add Uri - to get proper escaping of the url
            // The result of TryOpenUrl is ignored, so the window closes on the next line whether
            // or not the browser opened.
            BrowserService.Instance.TryOpenUrl(downloadUri);

            this.Close();
        }

        #endregion
    }
}
