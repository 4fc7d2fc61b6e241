/*
 * Base for notices about one segment, attached through ForSegment.
 */
namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public abstract class SegmentEvent : DownloadEvent
    {
        protected SegmentEvent() { }

        public Segment Segment { get; set; }
    }
}
