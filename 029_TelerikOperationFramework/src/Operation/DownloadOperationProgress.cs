/*
 * Adds received and total byte counts to a percentage progress report; only the percentage is
 * checked, by the base, so the byte counts are stored as given, e.g. 512 of 1024 at 50.
 */
namespace Telerik.OperationFramework.Operation
{   
    public class DownloadOperationProgress : DeterminateOperationProgress
    {
        public DownloadOperationProgress(string progressMessage, int progressPercentage, long bytesReceived, long totalBytesToReceive)
            : base(progressMessage, progressPercentage)
        {
            this.BytesReceived = bytesReceived;
            this.TotalBytesToReceive = totalBytesToReceive;
        }

        public long BytesReceived { get; private set; }

        public long TotalBytesToReceive { get; private set; }
    }
}
