/*
 * Gives a WPF UserControl the INavigationPage shape, so navigation code can show the control and
 * set its data context through that interface.
 */
using System.Windows.Controls;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.InstallerUIBase.Pages
{
    public class NavigationPageBase : UserControl, INavigationPage
    {
        public UserControl UIPage
        {
            get
            {
                return this;
            }
        }
        /// <summary>
        /// Explicit implementation that forwards to the control's own DataContext, so a view model
        /// set through the interface reaches the page's WPF bindings.
        /// </summary>
        object INavigationPage.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
