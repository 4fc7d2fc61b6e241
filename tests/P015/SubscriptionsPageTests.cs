/*
 * Builds the subscriptions page over one expiring and one active subscription, with a fake browser
 * that records addresses. The test renews the expiring one and checks that the renewal page was
 * opened and that the action tracker's metric names that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.ControlPanel.ViewModels;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P015
{
    /// <summary>
    /// xUnit does not run tests that share a collection in parallel, so these tests never use
    /// ServicesStandIn's files and received lists at the same time.
    /// </summary>
    [Collection(ServicesStandIn.Collection)]
    public class SubscriptionsPageTests
    {
        [Fact]
        public void RenewOpensTheRenewalPageAndReportsTheRenewedSubscription()
        {
            // The tracker reports through the runtime service client, at the stand-in.
            GC.KeepAlive(ServicesStandIn.RuntimeServiceClient);
            // Ten days left with the Expiring status is what makes
            // HasHighPriorityRenewalSubscriptions true below.
            var expiring = new Subscription("Devtools Ultimate", DateTime.Today.AddDays(10), ExpirationStatus.Expiring);
            var browser = new Browser();
            var page = new SubscriptionsPageViewModel(new[] { expiring, new Subscription("Reporting", DateTime.Today.AddDays(300), ExpirationStatus.Active) }, browser, new ActionTracker());

            Assert.True(page.HasHighPriorityRenewalSubscriptions);
            page.RenewActionCommand.Execute(expiring);

            Assert.Equal(TelerikWebsiteLinks.Instance.RenewProductUri, browser.Opened.Single());
            // The metric arrives in the background. Its Data.Subscription must match the renewed
            // subscription's name, not the active one's.
            Assert.NotNull(ControlPanelServices.Arrived("metrics", m => (string)m["Type"] == "ActionExecuted" && (string)m["Data"]["Subscription"] == "Devtools Ultimate"));
        }

        /// <summary>The browser service, which here could not start a browser: it keeps the addresses it is given.</summary>
        private sealed class Browser : IBrowserService
        {
            public List<string> Opened { get; } = new List<string>();

            public bool TryOpenUrl(string url)
            {
                this.Opened.Add(url);
                // Reports success without opening anything, so the command continues as if the
                // page opened.
                return true;
            }
        }
    }
}
