using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.WebInstaller.Helpers;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    /// <summary>
    /// Step bar that marks each item as passed, current or not passed whenever the navigation
    /// controller changes page.
    /// </summary>
    public class NavigationBarViewModel : ViewModelBase
    {
        private readonly NavigationBarItemsResolver navigationBarItemsResolver;

        public NavigationBarViewModel(NavigationControllerBase navigationController, NavigationBarItemsResolver navigationBarItemsResolver)
        {
            this.navigationBarItemsResolver = navigationBarItemsResolver;

            NavigationBarItems = navigationBarItemsResolver.GetNavigationBarItemsList();

            navigationController.PageChanged += NavigationController_PageChanged;
        }

        public IList<NavigationBarItem> NavigationBarItems { get; set; }

        private void UpdateItemsState(INavigationPage navigationPage)
        {
            // An empty list has nothing to mark, and returning here also skips the resolver
            // lookup.
            if (NavigationBarItems.Count == 0)
            {
                return;
            }

            NavigationBarItem currentNavigationBarItem = navigationBarItemsResolver.GetNavigationBarItemByNavigationPage(navigationPage);

            // Items before this index become Passed and items after it NotPassed. With five items
            // and index 2, items 0–1 are Passed, 3–4 NotPassed, and item 2 Current.
            int currentNavigationItemIndex = NavigationBarItems.IndexOf(currentNavigationBarItem);

            NavigationBarItems.Take(currentNavigationItemIndex).ToList()
                .ForEach(item => item.NavigationBarItemState = NavigationBarItemState.Passed);

            NavigationBarItems.Skip(currentNavigationItemIndex + 1).ToList()
                .ForEach(item => item.NavigationBarItemState = NavigationBarItemState.NotPassed);

            // Set last, after the ranges around it, so the current item keeps the Current state.
            currentNavigationBarItem.NavigationBarItemState = NavigationBarItemState.Current;
        }

        private void NavigationController_PageChanged(object sender, PageChangedEventArgs e)
        {
            INavigationPage currentPage = e.CurrentPage;

            UpdateItemsState(currentPage);
        }
    }
}
