/*
 * A WPF page that satisfies INavigationPage by forwarding the interface's DataContext to the
 * control's own DataContext and returning itself as the UI page.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.InstallerUIBase.Navigation
{
    public class NavigationPageBase : UserControl, INavigationPage
    {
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

		public UserControl UIPage
		{
			get
			{
				return this;
			}
		}
    }
}
