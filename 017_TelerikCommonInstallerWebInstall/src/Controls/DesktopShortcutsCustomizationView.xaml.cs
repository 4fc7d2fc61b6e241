/*
 * Code-behind whose constructor only runs InitializeComponent, so all appearance and bindings live
 * in XAML.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class DesktopShortcutsCustomizationView : UserControl
    {
        public DesktopShortcutsCustomizationView()
        {
            this.InitializeComponent();
        }
    }
}
