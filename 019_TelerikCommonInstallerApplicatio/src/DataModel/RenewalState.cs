/*
 * Enumerates renewal states; without explicit values, members number from zero.
 */
namespace Telerik.CommonInstaller.Application.ControlPanel.DataModel
{
    public enum RenewalState
    {
        EarlyRenewal,
        LateRenewal,
        ReturningCustomer
    }
}
