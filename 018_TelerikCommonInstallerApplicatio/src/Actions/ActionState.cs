/*
 * Enumerates action states: not yet started, running, or ended as completed, cancelled or failed.
 */
namespace Telerik.CommonInstaller.Application.Actions
{
    public enum ActionState
    {
        NotStarted,
        InProgress,
        Completed,
        Cancelled,
        Failed
    }
}
