/*
 * Carries the capped percentage and the bits-per-millisecond speed for one segment.
 */
namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadProgressEvent : SegmentEvent
    {
        public double Progress { get; set; }
        public long CurrentDownloadSpeedInKBPS { get; set; }
    }
}
