/*
 * Code-behind for the troubleshooting user control; the constructor only loads its XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.ControlPanel.Properties;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs.Views
{
    /// <summary>
    /// Interaction logic for TroubleshootingView.xaml
    /// </summary>
    public partial class TroubleshootingView : UserControl
    {
        public TroubleshootingView()
        {
            InitializeComponent();
        }
    }
}
