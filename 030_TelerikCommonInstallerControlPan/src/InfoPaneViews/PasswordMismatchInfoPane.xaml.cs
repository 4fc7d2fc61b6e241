/*
 * Code-behind for the password mismatch info pane; the constructor only loads the content defined
 * in the markup.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.ControlPanel.InfoPaneViews
{
    /// <summary>
    /// Interaction logic for PasswordMismatchInfoPane.xaml
    /// </summary>
    public partial class PasswordMismatchInfoPane : UserControl
    {
        public PasswordMismatchInfoPane()
        {
            this.InitializeComponent();
        }
    }
}
