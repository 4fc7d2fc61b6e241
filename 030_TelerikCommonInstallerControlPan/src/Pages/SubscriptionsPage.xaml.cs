/*
 * Code-behind for the subscriptions navigation page; the constructor only builds the page from its
 * XAML markup through InitializeComponent, with nothing else added.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.Pages
{
    public partial class SubscriptionsPage : NavigationPageBase
    {
        public SubscriptionsPage()
        {
            InitializeComponent();
        }
    }
}
