using System.Windows;

using Telerik.CommonInstaller.InstallerUIBase.Helpers;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class DirectoryBrowser
    {
        public DirectoryBrowser()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Focus moves to the text box before its text is replaced, so edits made through the
        /// picker land in the focused box.
        /// </summary>
        private void BrowseFolder(object sender, RoutedEventArgs e)
        {
            this.directoryTextBox.Focus();
            // The current text is passed as the starting folder, and whatever the helper returns
            // overwrites the box.
            this.directoryTextBox.Text = DirectoryBrowseHelper.BrowseForFolder(this.directoryTextBox.Text);
        }
    }
}
