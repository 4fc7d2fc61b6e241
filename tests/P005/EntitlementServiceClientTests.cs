/*
 * Checks which subscription reminders come back for a signed-in user. The user is written with
 * four subscriptions dated relative to today, signed in through the shared client, and the
 * returned texts are compared.
 */
using System;
using System.Linq;
using Telerik.CommonInstaller.Tests.Services;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P005
{
    // Through RuntimeServiceClient, whose entitlement endpoint COMMONINSTALLER_SERVICES_ADDRESS points at the stand-in.
    [Collection(ServicesStandIn.Collection)]
    public class EntitlementServiceClientTests
    {
        [Fact]
        public void TheRemindersOfTheSubscriptionsEndingWithinTheDaysAskedFor()
        {
            // Gives noon UTC of a day offset from today, so each date stays on its own day
            // whatever the time of the run; for example, Day(2) is two days after today at 12:00
            // UTC.
            string Day(int offset) => DateTime.UtcNow.Date.AddDays(offset).ToString("yyyy-MM-dd") + "T12:00:00Z";
            ServicesStandIn.Write("users.json", "[{\"Email\":\"sub@example.test\",\"Password\":\"pw\",\"Subscriptions\":[" +
                "{\"Text\":\"ended\",\"ExpirationDate\":\"" + Day(-5) + "\"},{\"Text\":\"ending\",\"ExpirationDate\":\"" + Day(2) + "\"}," +
                "{\"Text\":\"later\",\"ExpirationDate\":\"" + Day(40) + "\"},{\"Text\":\"long ago\",\"ExpirationDate\":\"" + Day(-30) + "\"}]}]");
            var client = ServicesStandIn.RuntimeServiceClient;
            client.SetCurrentUser("sub@example.test", "pw");

            // With arguments 7 and 3, the subscription that ended five days ago and the one ending
            // in two days are expected, in that order, but not the ones forty days ahead or thirty
            // days past.
            Assert.Equal(new[] { "ended", "ending" }, client.GetSubscriptionRemainders(7, 3).Select(r => r.Text));
        }
    }
}
