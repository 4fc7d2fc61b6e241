/*
 * Reported when a segment's response has been written fully, without cancellation.
 */
namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadSegmentFinishedEvent : SegmentEvent
    {
    }
}
