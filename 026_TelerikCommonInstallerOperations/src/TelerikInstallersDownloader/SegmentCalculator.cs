using System;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    /// <summary>
    /// Splits a download into segments of DownloadChunkSize bytes when the server serves byte ranges
    /// and gave the size; otherwise the whole file is one open-ended segment.
    /// </summary>
    public static class SegmentCalculator
    {
        public static void CalculateSegments(DownloadContext context)
        {
            if (!context.SupportsByteRanges || context.FileSize <= 0)
            {
                context.Segments = new[] { new Segment { StartPosition = 0, EndPosition = -1 } };
                return;
            }

            var segments = new List<Segment>();
            for (long start = 0; start < context.FileSize; start += context.DownloadChunkSize)
            {
                segments.Add(new Segment { StartPosition = start, EndPosition = Math.Min(start + context.DownloadChunkSize, context.FileSize) - 1 });
            }

            context.Segments = segments.ToArray();
        }
    }
}
