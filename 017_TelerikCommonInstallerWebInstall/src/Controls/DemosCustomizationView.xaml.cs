/*
 * Code-behind holding no state; construction loads the control's XAML layout and nothing more.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class DemosCustomizationView : UserControl
    {
        public DemosCustomizationView()
        {
            this.InitializeComponent();
        }
    }
}
