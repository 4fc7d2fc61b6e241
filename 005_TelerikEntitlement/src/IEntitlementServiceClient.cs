/*
 * Contract for fetching subscription remainders, which also inherits the environment
 * configuration.
 */
using Telerik.Entitlement.DataModels;

namespace Telerik.Entitlement
{
    public interface IEntitlementServiceClient: IEntitlementServiceClientConfig
    {
        SubscriptionRemainder[] GetSubscriptionRemainders(int daysAgo, int daysAfter);
    }
}
