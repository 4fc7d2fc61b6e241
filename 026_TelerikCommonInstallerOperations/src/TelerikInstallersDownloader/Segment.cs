namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    /// <summary>
    /// One byte range of a download; EndPosition is inclusive, and -1 leaves the range open to the end.
    /// </summary>
    public class Segment
    {
        public long StartPosition { get; set; }

        public long EndPosition { get; set; }

        public SegmentStatus Status { get; set; }
    }
}
