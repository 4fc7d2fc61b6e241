/*
 * Lifecycle states of an operation; OperationSequence treats the last three as finished.
 */
namespace Telerik.OperationFramework.Interfaces
{
    public enum OperationState
    {
        Pending,
        Suspended,
        Running,
        Completed,
        Cancelled,
        Failed
    }
}
