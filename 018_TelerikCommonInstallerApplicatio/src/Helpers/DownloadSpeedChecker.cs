/*
 * Measures download speed by fetching a test file into a temporary file in the background. When
 * the web client reports completion, the checker records the average speed, sets the finished
 * flag, deletes the temporary file and raises DownloadSpeedCheckReady. A separate delegate cancels
 * the download thirty seconds after it starts.
 */
using System;
using System.IO;
using Telerik.CommonInstaller.Operations.Download;
using System.Threading;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class DownloadSpeedChecker
    {
        private const string RackspaceDownloadSpeedTestFile = "http://www.vendor.example/download/downloadSpeedTest.bin";
        private const string AmazonDownloadSpeedTestFile = "http://telerik.s3.amazonaws.com/downloadSpeedTest.bin";

        private const int DownloadTimeoutMs = 30000;

        private readonly DownloadSpeedMeterWebClient webClient;

        private string tempFilePath;

        public DownloadSpeedChecker()
        {
            this.webClient = new DownloadSpeedMeterWebClient();
            this.webClient.DownloadFileCompleted += DownloadFileCompleted;
        }

        public event EventHandler<DownloadSpeedCheckReadyEventArgs> DownloadSpeedCheckReady;

        public double AverageDownloadSpeed
        {
            get;
            private set;
        }

        public bool DownloadSpeedCheckFinished
        {
            get;
            private set;
        }

        /// <summary>
        /// tempFilePath holds a single path, so on completion only the temporary file of the most
        /// recent call is deleted.
        /// </summary>
        public void CheckDownloadSpeedAsync()
        {
            string speedTestFileLocation = RackspaceDownloadSpeedTestFile;

            string tempFile = Path.GetTempFileName();
            this.tempFilePath = tempFile;
            this.webClient.DownloadFileAsync(new Uri(speedTestFileLocation), tempFile);

            // Runs on a thread pool thread through BeginInvoke. It calls CancelAsync after 30000
            // ms whether or not the download has already finished.
            Action cancelDownloadAction = () =>
            {
                Thread.Sleep(DownloadTimeoutMs);
                webClient.CancelAsync();
            };

            cancelDownloadAction.BeginInvoke(null, null);
        }

        /// <summary>
        /// Sets the speed and the finished flag before raising the event, so anyone polling
        /// DownloadSpeedCheckFinished finds the speed already set. A failed delete that throws
        /// IOException is ignored, while other exception types still propagate.
        /// </summary>
        private void DownloadFileCompleted(object sender, DownloadCompletedEventArgs e)
        {
            this.AverageDownloadSpeed = e.AverageDownloadSpeed;
            this.DownloadSpeedCheckFinished = true;

            try
            {
                if (this.tempFilePath != null)
                {
                    File.Delete(this.tempFilePath);
                }
            }
            catch (IOException)
            {
            }

            if (this.DownloadSpeedCheckReady != null)
            {
                this.DownloadSpeedCheckReady(this, new DownloadSpeedCheckReadyEventArgs(e.AverageDownloadSpeed));
            }
        }
    }
}
