/*
 * User control for the content shown about a retired version; its code only loads XAML.
 */
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.Localization;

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
