/*
 * Converts the byte counts in the operation's progress to megabytes before the base class handles
 * the update, so trackers reading the megabyte values see the current figures.
 */
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.OperationFramework.Interfaces;
using Telerik.OperationFramework.Operation;

namespace Telerik.CommonInstaller.Application.ProgressTracking
{
    /// <summary>
    /// A download operation, which also tells how many megabytes it has received of how many.
    /// </summary>
    public class DownloadOperationWrap : OperationWrap
    {
        private const double BytesInMegabyte = 1024 * 1024;

        public DownloadOperationWrap(IOperationStateCookie cookie, IOperationSequenceCookie sequenceCookie, ProductVersion product)
            : base(cookie, sequenceCookie, product)
        {
        }

        public double MegabytesReceived { get; private set; }

        public double TotalMegabytesToReceive { get; private set; }

        protected override void UpdateProgress()
        {
            var downloadProgress = this.Cookie.OperationProgress as DownloadOperationProgress;
            // When the progress is not a download progress, the megabyte values keep what they
            // last held, which is zero at first.
            if (downloadProgress != null)
            {
                // For example, 5,242,880 bytes divided by 1,048,576 gives 5 MB.
                this.MegabytesReceived = downloadProgress.BytesReceived / BytesInMegabyte;
                this.TotalMegabytesToReceive = downloadProgress.TotalBytesToReceive / BytesInMegabyte;
            }

            base.UpdateProgress();
        }
    }
}
