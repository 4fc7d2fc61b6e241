/*
 * Enumerates three renewal states: early renewal, late renewal and returning customer.
 */
namespace Telerik.CommonInstaller.Application.DataModel.ControlPanel
{
	public enum RenewalState
	{
		EarlyRenewal,
		LateRenewal,
        ReturningCustomer
	}
}
