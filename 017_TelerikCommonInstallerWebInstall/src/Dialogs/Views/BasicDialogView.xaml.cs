/*
 * Reusable dialog content whose code only loads its XAML.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs.Views
{
    public partial class BasicDialogView : UserControl
    {
        public BasicDialogView()
        {
            InitializeComponent();
        }
    }
}
