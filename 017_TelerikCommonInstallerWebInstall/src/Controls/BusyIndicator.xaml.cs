/*
 * Code-behind that only builds the control from its XAML markup.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class BusyIndicator : UserControl
    {
        public BusyIndicator()
        {
            this.InitializeComponent();
        }
    }
}
