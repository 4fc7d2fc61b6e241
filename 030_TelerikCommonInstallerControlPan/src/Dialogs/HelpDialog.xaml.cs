/*
 * Help window with an OK button that closes it and a link that asks the browser service to open a
 * mail address.
 */
using System.Windows;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    public partial class HelpDialog : Window
    {
        public HelpDialog()
        {
            this.InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void SalesEmail_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from the browser service is caught and discarded, so a failed click
            // leaves the dialog open with no message.
            try
            {
                BrowserService.Instance.TryOpenUrl("mailto:sales@vendor.example");
            }
            catch
            { 
            }
        }
    }
}
