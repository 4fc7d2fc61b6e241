/*
 * The wizard's steps in order, one item each, and the item a page belongs to. A page's view model
 * numbers its step (PageNumber 1 to 5: selection, options, sign-in, progress, summary), so the
 * item is looked up by that number and is the same instance the list holds.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.WebInstaller.Helpers
{
    public class NavigationBarItemsResolver
    {
        private readonly IList<NavigationBarItem> navigationBarItems = new List<NavigationBarItem>
        {
            new NavigationBarItem("Products"),
            new NavigationBarItem("Options"),
            new NavigationBarItem("Log In"),
            new NavigationBarItem("Installation"),
            new NavigationBarItem("Finish")
        };

        public IList<NavigationBarItem> GetNavigationBarItemsList()
        {
            return this.navigationBarItems;
        }

        public NavigationBarItem GetNavigationBarItemByNavigationPage(INavigationPage navigationPage)
        {
            var pageNumber = ((NavigationPageViewModel)navigationPage.DataContext).PageNumber;

            return this.navigationBarItems[pageNumber - 1];
        }
    }
}
