/*
 * Code-behind with no logic of its own; the constructor just loads the markup-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs.Views
{
    public partial class TroubleshootingView : UserControl
    {
        public TroubleshootingView()
        {
            this.InitializeComponent();
        }
    }
}
