/*
 * Code-behind whose only work is loading the control's XAML-defined layout on construction.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs.Views
{
    public partial class ErrorReportPreviewView : UserControl
    {
        public ErrorReportPreviewView()
        {
            this.InitializeComponent();
        }
    }
}
