/*
 * Code-behind that just constructs the control from its XAML markup.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class RoundBusyIndicator : UserControl
    {
        public RoundBusyIndicator()
        {
            this.InitializeComponent();
        }
    }
}
