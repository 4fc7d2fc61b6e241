using System;
using System.Linq;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Notifications;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P018
{
    // The subscription reminders the control panel shows: the signed-in user's subscriptions within its offset, each
    // with its expiration status; without a sign-in the service refuses, which is reported and shows none.
    // (UpdatesChecker's count is tested through the notifier's start, tests/P016.)
    [Collection(ServicesStandIn.Collection)]
    public class NotificationsTests
    {
        [Fact]
        public void TheUsersSubscriptionsAreActiveExpiringExpiredOrForRenewal()
        {
            Catalogue.Write(new string[0]);
            DateTime today = DateTime.UtcNow.Date.AddHours(12);
            ServicesStandIn.Write("users.json", "[{\"Email\":\"" + Catalogue.Email + "\",\"Password\":\"" + Catalogue.Password + "\",\"Subscriptions\":[" +
                string.Join(",", new[] { 200, 20, -10, -100, -500 }.Select(days => "{\"Text\":\"" + days + "\",\"ExpirationDate\":\"" + today.AddDays(days).ToString("s") + "Z\"}")) + "]}]");
            Assert.True(ServicesStandIn.RuntimeServiceClient.SetCurrentUser(Catalogue.Email, Catalogue.Password));
            var checker = new SubscriptionNotificationsChecker(SubscriptionConstants.ControlPanelOffset);

            Assert.Equal(new[] { "200 Active", "20 Expiring", "-10 High", "-100 Renewal" }, checker.GetSubscriptions().Select(s => s.Text + " " + s.ExpirationStatus));

            ServicesStandIn.RuntimeServiceClient.DownloadsService.SetUserAccessToken(null);

            Assert.Empty(checker.GetSubscriptions());
            Assert.True(Catalogue.Eventually(() => ServicesStandIn.Received("errors").Any(e => e.ToString().Contains("GetSubscriptionRemaindersError"))));
        }
    }
}
