/*
 * Code-behind without logic; its constructor loads the XAML layout and defines nothing else.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class NuGetConfigCustomizationView : UserControl
    {
        public NuGetConfigCustomizationView()
        {
            this.InitializeComponent();
        }
    }
}
