/*
 * User control for the connectivity troubleshooting content; its code only loads XAML.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs.Views
{
    public partial class ConnectivityTroubleshootingView : UserControl
    {
        public ConnectivityTroubleshootingView()
        {
            InitializeComponent();
        }
    }
}
