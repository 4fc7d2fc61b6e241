/*
 * User control for the content shown about a retired version; its code only loads XAML.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs.Views
{
    public partial class DeprecationView : UserControl
    {
        public DeprecationView()
        {
            InitializeComponent();
        }
    }
}
