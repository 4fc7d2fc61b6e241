/*
 * Backs the home page. It counts products per family for the Devtools and ALM filters once in the
 * constructor. It exposes commands that raise Products and Subscriptions navigation events for the
 * controller to handle, and it builds the subscriptions view model only when that property is
 * first read.
 */
namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Telerik.CommonInstaller.Application.DataModel;
    using Telerik.CommonInstaller.ControlPanel.Helpers;

    using DelegateCommand = InstallerUIBase.Helpers.DelegateCommand;
    using Navigation = ControlPanel.Navigation;

    public class HomePageViewModel : InstallerUIBase.Navigation.NavigationPageViewModel
    {
        private readonly IList<ProductViewModel> products;
        private readonly IList<Subscription> subscriptions;
        /// <summary>
        /// Holds exactly the two filters added in the constructor, Devtools first, then ALM.
        /// </summary>
        private readonly IList<ProductFamilyFilter> productFamilyFilters = new List<ProductFamilyFilter>();

        private SubscriptionsViewModel subscriptionsViewModel;

        public HomePageViewModel(IList<ProductViewModel> products, IList<Subscription> subscriptions)
        {
            this.PageName = "HomePage";
            this.products = products;
            this.subscriptions = subscriptions;

            // Each command raises a navigation event on this view model for the controller to act
            // on.
            this.NavigateToProductsPageCommand = new DelegateCommand(this.NavigateToProductsPage);
            this.NavigateToSubscriptionsPageCommand = new DelegateCommand(this.NavigateToSubscriptionsPage);

            this.DevToolsFamilyFilter = new ProductFamilyFilter(ProductFamily.Devtools);
            this.AlmFamilyFilter = new ProductFamilyFilter(ProductFamily.ALM);

            this.ProductFamilyFilters.Add(this.DevToolsFamilyFilter);
            this.ProductFamilyFilters.Add(this.AlmFamilyFilter);

            // Must run after both filters are in the list, since it fills in counts only for
            // filters present there.
            this.InitProductFamilyCounts();
        }

        public ICommand NavigateToProductsPageCommand { get; private set; }

        public ICommand NavigateToSubscriptionsPageCommand { get; private set; }

        public ProductFamilyFilter DevToolsFamilyFilter { get; private set; }

        public ProductFamilyFilter AlmFamilyFilter { get; private set; }

        public IList<ProductFamilyFilter> ProductFamilyFilters
        {
            get
            {
                return this.productFamilyFilters;
            }
        }

        /// <summary>
        /// Created on first access from the subscription list given to the constructor, then
        /// reused.
        /// </summary>
        public SubscriptionsViewModel SubscriptionsViewModel
        {
            get
            {
                if (this.subscriptionsViewModel == null)
                {
                    this.subscriptionsViewModel = new SubscriptionsViewModel(this.subscriptions);
                }

                return this.subscriptionsViewModel;
            }
        }

        private void NavigateToProductsPage(object commandParameter)
        {
            // The command parameter, such as one of the family filters, becomes the event
            // Argument, which the controller passes to the products page when the sender is the
            // home page.
            this.Navigate(new Navigation.NavigationEventArgs(Navigation.NavigationAction.Products, commandParameter));
        }

        private void NavigateToSubscriptionsPage(object commandParameter)
        {
            // The command parameter is ignored, because Subscriptions navigation carries no
            // argument.
            this.Navigate(new Navigation.NavigationEventArgs(Navigation.NavigationAction.Subscriptions));
        }

        /// <summary>
        /// For each filter, ProductCount is the number of products in that family and UpdateCount
        /// the number of those with an update action. For example, three Devtools products with one
        /// updatable give 3 and 1, and an empty product list gives 0 and 0.
        /// </summary>
        private void InitProductFamilyCounts()
        {
            foreach (var productFamilyFilter in this.ProductFamilyFilters)
            {
                var productsForFamily = this.products
                    .Where(p => p.Product.ProductFamily == productFamilyFilter.ProductFamily)
                    .ToArray();

                productFamilyFilter.ProductCount = productsForFamily.Length;
                productFamilyFilter.UpdateCount = productsForFamily.Count(p => p.HasUpdateAction);
            }
        }
    }
}
