/*
 * User control for proxy settings. Its code only loads the XAML, so its values come from the data
 * context inherited from its host. It is declared in the Dialogs namespace, not Dialogs.Views like
 * the other views.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    public partial class ProxySettingsSection : UserControl
    {
        public ProxySettingsSection()
        {
            InitializeComponent();
        }
    }
}
