/*
 * Lists the states a download segment can be in.
 */
namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public enum SegmentStatus
    {
        NotStarted,
        InProgress,
        Completed,
        Cancelled,
        Faulted,
    }
}
