/*
 * Plain window that only loads its XAML layout and has no other code-behind logic.
 */
using System.Windows;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    public partial class DocumentationDialog : Window
    {
        public DocumentationDialog()
        {
            this.InitializeComponent();
        }
    }
}
