/*
 * Decides on arrival where to send the user next and navigates away at once. It goes to the
 * products page filtered to Devtools when a Devtools product is installed and no subscription
 * needs high-priority renewal, and to the home page otherwise. Both flags are computed once in the
 * constructor from the lists it receives, so later changes to those lists have no effect.
 */
namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    using Telerik.CommonInstaller.Application.DataModel;
    using Telerik.CommonInstaller.ControlPanel.Helpers;
    using Telerik.CommonInstaller.InstallerUIBase.Navigation;

    using ControlPanel = Telerik.CommonInstaller.ControlPanel;

    public class HomeOrProductsRedirectionPageViewModel : InstallerUIBase.Navigation.NavigationPageViewModel
    {
        private readonly bool hasInstalledDevToolsProducts;
        private readonly bool hasHighPrioritySubscriptions;

        public HomeOrProductsRedirectionPageViewModel(IList<ProductViewModel> products, IList<Subscription> subscriptions)
        {
            this.PageName = "HomeOrProductsRedirectionPage";
            // False when no Devtools product is installed or the product list is empty.
            this.hasInstalledDevToolsProducts = products.Where(p => p.Product.ProductFamily == ProductFamily.Devtools).Any(p => p.IsInstalled);

            SubscriptionsViewModel subscriptionsViewModel = new SubscriptionsViewModel(subscriptions);
            this.hasHighPrioritySubscriptions = subscriptionsViewModel.HighPriorityRenewalSubscriptionsFilter.Count > 0;
        }

        public override void OnNavigated()
        {
            base.OnNavigated();

            // For example, an installed Devtools product plus one high-priority renewal
            // subscription still leads to Home.
            if (this.hasInstalledDevToolsProducts && !this.hasHighPrioritySubscriptions)
            {
                this.Navigate(new Navigation.NavigationEventArgs(Navigation.NavigationAction.Products, new ProductFamilyFilter(ProductFamily.Devtools)));
            }
            else
            {
                this.Navigate(new Navigation.NavigationEventArgs(Navigation.NavigationAction.Home));
            }
        }
    }
}
