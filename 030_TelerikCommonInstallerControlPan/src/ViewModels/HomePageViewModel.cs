/*
 * Backs the home page: it builds filters for the DevTools and Alm product families, fills in each
 * one's product and update counts from the product list once at construction, and offers commands
 * that request navigation to the Products or Subscriptions page. The subscriptions view model is
 * created on first read and reused after that. The counts are not worked out again if the product
 * list changes later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class HomePageViewModel : NavigationPageViewModel
    {
        private readonly IList<ProductViewModel> products;
        private readonly IList<Subscription> subscriptions;
        /// <summary>
        /// Holds the DevTools filter and then the Alm filter, in the order the constructor adds
        /// them.
        /// </summary>
        private readonly IList<ProductFamilyFilter> productFamilyFilters = new List<ProductFamilyFilter>();
        private SubscriptionsViewModel subscriptionsViewModel;

        public HomePageViewModel(IList<ProductViewModel> products, IList<Subscription> subscriptions)
        {
            this.PageName = "HomePage";
            this.products = products;
            this.subscriptions = subscriptions;

            this.NavigateToProductsPageCommand = new DelegateCommand(this.NavigateToProductsPage);
            this.NavigateToSubscriptionsPageCommand = new DelegateCommand(this.NavigateToSubscriptionsPage);

            this.DevToolsFamilyFilter = new ProductFamilyFilter(ProductFamily.DevTools);
            this.AlmFamilyFilter = new ProductFamilyFilter(ProductFamily.Alm);

            // Both filters must be in the list before InitProductFamilyCounts runs, because it
            // counts only the families in this list.
            this.ProductFamilyFilters.Add(this.DevToolsFamilyFilter);
            this.ProductFamilyFilters.Add(this.AlmFamilyFilter);

            this.InitProductFamilyCounts();
        }

        public ICommand NavigateToProductsPageCommand { get; private set; }

        public ICommand NavigateToSubscriptionsPageCommand { get; private set; }

        public ProductFamilyFilter DevToolsFamilyFilter { get; private set; }

        public ProductFamilyFilter AlmFamilyFilter { get; private set; }

        public IList<ProductFamilyFilter> ProductFamilyFilters
        {
            get { return this.productFamilyFilters; }
        }

        /// <summary>
        /// Created on first access from the stored subscriptions; every later read returns that
        /// same instance.
        /// </summary>
        public SubscriptionsViewModel SubscriptionsViewModel
        {
            get
            {
                if (this.subscriptionsViewModel == null)
                    this.subscriptionsViewModel = new SubscriptionsViewModel(this.subscriptions);

                return this.subscriptionsViewModel;
            }
        }

        /// <summary>
        /// Whatever parameter the command binding supplies is passed unchanged as the navigation
        /// argument.
        /// </summary>
        private void NavigateToProductsPage(object commandParameter)
        {
            this.Navigate(new NavigationEventArgs(NavigationAction.Products, commandParameter));
        }

        /// <summary>
        /// The command parameter is ignored; navigation always goes to the Subscriptions page.
        /// </summary>
        private void NavigateToSubscriptionsPage(object commandParameter)
        {
            this.Navigate(new NavigationEventArgs(NavigationAction.Subscriptions));
        }

        private void InitProductFamilyCounts()
        {
            foreach (var productFamilyFilter in this.ProductFamilyFilters)
            {
                // ToArray makes the family's products into a list once, so both counts below read
                // the same items; for example, 5 DevTools products with 2 having an update action
                // give ProductCount 5 and UpdateCount 2.
                var productsForFamily = this.products.Where(p => p.Product.ProductFamily == productFamilyFilter.ProductFamily).ToArray();
                productFamilyFilter.ProductCount = productsForFamily.Count();
                productFamilyFilter.UpdateCount = productsForFamily.Count(p => p.HasUpdateAction);
            }
        }
    }
}
