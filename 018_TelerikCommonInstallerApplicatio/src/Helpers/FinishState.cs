/*
 * Final outcome of an operation: succeeded, failed or cancelled.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    public enum FinishState
    {
        Successful,
        Failed,
        Cancelled
    }
}
