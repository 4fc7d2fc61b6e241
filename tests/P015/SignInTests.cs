using System;
using System.Collections.Generic;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Notifications;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.ControlPanel.ViewModels;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P015
{
    // After the sign-in the login page navigates to the redirection page (its view model holds WPF's
    // Visibility, which Mono lacks; README), which opens the Devtools products when one is installed and no
    // subscription needs renewal soon, and the home page otherwise.
    [Collection(ServicesStandIn.Collection)]
    public class SignInTests
    {
        [Fact]
        public void TheSignedInUserGoesToTheInstalledDevtoolsUnlessASubscriptionNeedsRenewal()
        {
            NavigationEventArgs products = Redirect(300);
            Assert.Equal(NavigationAction.Products, products.Action);
            Assert.Equal(ProductFamily.Devtools, Assert.IsType<ProductFamilyFilter>(products.Argument).ProductFamily);

            NavigationEventArgs home = Redirect(10);
            Assert.Equal(NavigationAction.Home, home.Action);
            Assert.Null(home.Argument);
        }

        private static NavigationEventArgs Redirect(int subscriptionEndsInDays)
        {
            string subscription = string.Format("{{\"Text\":\"Devtools\",\"ExpirationDate\":\"{0:o}\"}}", DateTime.Now.AddDays(subscriptionEndsInDays));
            var page = new ProductsPageViewModel(null);
            page.Reinitialize(ControlPanelServices.LoadProducts(subscription));
            IList<Subscription> subscriptions = new SubscriptionNotificationsChecker(SubscriptionConstants.ControlPanelOffset).GetSubscriptions();
            var redirection = new HomeOrProductsRedirectionPageViewModel(page.Products, subscriptions);
            NavigationEventArgs navigation = null;
            redirection.Navigated += (s, e) => navigation = (NavigationEventArgs)e;

            redirection.OnNavigated();

            return navigation;
        }
    }
}
