/*
 * Invisible routing step that checks at construction whether any DevTools product is installed and
 * whether any high-priority renewal subscription exists, then on navigation forwards either to the
 * Products page filtered to DevTools or to the Home page.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class HomeOrProductsRedirectionPageViewModel : NavigationPageViewModel
    {
        private readonly bool hasInstalledDevToolsProducts;
        private readonly bool hasHighPrioritySubscriptions;

        public HomeOrProductsRedirectionPageViewModel(IList<ProductViewModel> products, IList<Subscription> subscriptions)
        {
            this.PageName = "HomeOrProductsRedirectionPage";
            // This is false for an empty list or when no DevTools product is installed.
            this.hasInstalledDevToolsProducts = products.Where(p => (p.Product.ProductFamily == ProductFamily.DevTools))
                .Any(p => p.IsInstalled);
            var subscriptionsViewModel = new SubscriptionsViewModel(subscriptions);
            // A separate SubscriptionsViewModel is built here only to count the high-priority
            // renewal filter.
            this.hasHighPrioritySubscriptions = subscriptionsViewModel.HighPriorityRenewalSubscriptionsFilter.Count > 0;
        }

        public override void OnNavigated()
        {
            base.OnNavigated();
            // Any high-priority renewal sends the user Home even when DevTools products are
            // installed.
            if (this.hasInstalledDevToolsProducts && !this.hasHighPrioritySubscriptions)
            {
                this.Navigate(new NavigationEventArgs(NavigationAction.Products, new ProductFamilyFilter(ProductFamily.DevTools)));
            }
            else
            {
                this.Navigate(new NavigationEventArgs(NavigationAction.Home));
            }
        }
    }
}
