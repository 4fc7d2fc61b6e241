/*
 * Outcome of an MSI operation: succeeded, failed fatally, or canceled.
 */
namespace Telerik.CommonInstaller.Installation.Helpers
{
    public enum MsiOperationResultType
    {
        Success,
        FatalError,
        Canceled
    }
}
