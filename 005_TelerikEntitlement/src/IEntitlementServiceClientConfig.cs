/*
 * Contract for choosing the service endpoint, which returns the client for chaining.
 */
namespace Telerik.Entitlement
{
    public interface IEntitlementServiceClientConfig
    {
        IEntitlementServiceClient SetEnvironment(string environment = null);
    }
}
