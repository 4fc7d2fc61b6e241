/*
 * Code-behind whose single job is calling InitializeComponent to build the markup-defined control.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class VisualStudioIntegrationCustomizationView : UserControl
    {
        public VisualStudioIntegrationCustomizationView()
        {
            this.InitializeComponent();
        }
    }
}
