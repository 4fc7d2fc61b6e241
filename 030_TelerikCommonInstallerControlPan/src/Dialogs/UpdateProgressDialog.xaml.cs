/*
 * Window that only loads its XAML layout for update progress, with no other code-behind logic.
 */
using System.Windows;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    public partial class UpdateProgressDialog : Window
    {
        public UpdateProgressDialog()
        {
            this.InitializeComponent();
        }
    }
}
