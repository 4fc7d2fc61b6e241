/*
 * Replaces the base class's plain average with a figure weighted by size: each change recomputes
 * the sums over all tracked download operations and raises ProgressChanged.
 */
using System.Linq;

namespace Telerik.CommonInstaller.Application.ProgressTracking
{
    /// <summary>
    /// Follows the downloads and reports their progress by the megabytes received of all of them together.
    /// </summary>
    public class DownloadOperationTracker : OperationTracker
    {
        public double MegabytesReceived { get; private set; }

        public double TotalMegabytesToReceive { get; private set; }

        public string ProgressMessage { get; private set; }

        protected override void Update(OperationWrap changedOperation)
        {
            var downloads = this.Operations.OfType<DownloadOperationWrap>().ToArray();
            this.MegabytesReceived = downloads.Sum(d => d.MegabytesReceived);
            this.TotalMegabytesToReceive = downloads.Sum(d => d.TotalMegabytesToReceive);
            this.ProgressMessage = changedOperation.ProgressMessage;
            // For example, 30 of 120 MB received gives 25; while no total is known yet the
            // percentage is 0 rather than a division by zero.
            this.ProgressPercentage = this.TotalMegabytesToReceive > 0 ? this.MegabytesReceived * 100 / this.TotalMegabytesToReceive : 0;
            this.OnProgressChanged();
        }
    }
}
