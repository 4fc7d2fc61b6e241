/*
 * Outcome states a product can have when installation is requested.
 */
namespace Telerik.CommonInstaller.Application.Services
{
	public enum ProductStatus
	{
		Installing = 0,
		AlreadyInstalled = 1,
		Blocked = 2
	}
}
