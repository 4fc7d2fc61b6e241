/*
 * WPF user control whose constructor only loads the content declared in its XAML markup.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class ReportServerCustomizationView : UserControl
    {
        public ReportServerCustomizationView()
        {
            this.InitializeComponent();
        }
    }
}
