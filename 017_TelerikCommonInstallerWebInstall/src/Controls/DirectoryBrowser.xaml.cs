/*
 * Code-behind for a folder picker: a click handler passes the text box's current path to a browse
 * helper and writes the helper's result back.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class DirectoryBrowser : UserControl
    {
        public DirectoryBrowser()
        {
            this.InitializeComponent();
        }

        private void BrowseFolder(object sender, RoutedEventArgs e)
        {
            this.directoryTextBox.Focus();
            // The existing text is the helper's starting point, and whatever it returns replaces
            // the text.
            this.directoryTextBox.Text = DirectoryBrowseHelper.BrowseForFolder(this.directoryTextBox.Text);
        }
    }
}
