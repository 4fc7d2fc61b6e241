/*
 * Code-behind for a folder picker: the browse button opens a folder dialog seeded with the text
 * box's current path and writes the returned path back into the box.
 */
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.Controls
{
    /// <summary>
    /// Interaction logic for DirectoryBrowser.xaml
    /// </summary>
    public partial class DirectoryBrowser
    {
        public DirectoryBrowser()
        {
            InitializeComponent();
        }

        private void BrowseFolder(object sender, RoutedEventArgs e)
        {
            // The text box has focus while its text is replaced, and focus then returns to the
            // browse button.
            this.directoryTextBox.Focus();
            this.directoryTextBox.Text = DirectoryBrowseHelper.BrowseForFolder(this.directoryTextBox.Text);
            this.browseButton.Focus();
        }
    }
}
