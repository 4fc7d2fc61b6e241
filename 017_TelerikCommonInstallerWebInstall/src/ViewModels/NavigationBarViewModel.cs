/*
 * Keeps the wizard's step indicator in line with navigation. The item list comes once from the
 * resolver at construction. Each PageChanged event from the navigation controller then marks every
 * earlier item Passed, the page's own item Current and every later item NotPassed.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.WebInstaller.Helpers;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public class NavigationBarViewModel : ViewModelBase
    {
        private readonly NavigationBarItemsResolver navigationBarItemsResolver;

        public NavigationBarViewModel(NavigationControllerBase navigationController, NavigationBarItemsResolver navigationBarItemsResolver)
        {
            this.navigationBarItemsResolver = navigationBarItemsResolver;
            this.NavigationBarItems = navigationBarItemsResolver.GetNavigationBarItemsList();
            navigationController.PageChanged += this.NavigationController_PageChanged;
        }

        public IList<NavigationBarItem> NavigationBarItems { get; set; }

        /// <summary>
        /// For example, with five items and the page mapped to the item at index 2, items 0 and 1
        /// become Passed, items 3 and 4 become NotPassed, and item 2 becomes Current. The resolver
        /// finds the item and IndexOf then locates it in this list, so both must refer to the same
        /// instance.
        /// </summary>
        private void UpdateItemsState(INavigationPage navigationPage)
        {
            // With no items there is nothing to mark, so the resolver lookup is skipped.
            if (this.NavigationBarItems.Count == 0)
            {
                return;
            }

            NavigationBarItem currentNavigationItem = this.navigationBarItemsResolver.GetNavigationBarItemByNavigationPage(navigationPage);
            var currentItemIndex = this.NavigationBarItems.IndexOf(currentNavigationItem);

            // ToList is needed because ForEach is defined on List, not on IEnumerable.
            NavigationBarItems.Take(currentItemIndex).ToList().ForEach(item => item.NavigationBarItemState = NavigationBarItemState.Passed);
            NavigationBarItems.Skip(currentItemIndex + 1).ToList().ForEach(item => item.NavigationBarItemState = NavigationBarItemState.NotPassed);
            currentNavigationItem.NavigationBarItemState = NavigationBarItemState.Current;
        }

        private void NavigationController_PageChanged(object sender, PageChangedEventArgs e)
        {
            var navigationPage = e.CurrentPage;
            this.UpdateItemsState(navigationPage);
        }
    }
}
