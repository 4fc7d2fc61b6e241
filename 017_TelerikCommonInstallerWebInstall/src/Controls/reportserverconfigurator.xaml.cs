/*
 * WPF user control code-behind that only loads the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class ReportServerConfigurator : UserControl
    {
        public ReportServerConfigurator()
        {
            this.InitializeComponent();
        }
    }
}
