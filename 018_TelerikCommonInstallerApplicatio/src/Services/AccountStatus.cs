/*
 * Four account states, numbered 0 to 3 in declaration order.
 */
namespace Telerik.CommonInstaller.Application.Services
{
    public enum AccountStatus
    {
        Activated,
        Deactivated,
        Pending,
        NotExisting
    }
}
