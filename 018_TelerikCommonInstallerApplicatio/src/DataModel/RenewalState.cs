/*
 * Renewal situations: early, late, or a returning customer.
 */
namespace Telerik.CommonInstaller.Application.DataModel
{
    public enum RenewalState
    {
        EarlyRenewal,
        LateRenewal,
        ReturningCustomer
    }
}
