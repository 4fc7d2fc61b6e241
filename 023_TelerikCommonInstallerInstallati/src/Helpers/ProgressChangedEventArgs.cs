/*
 * Event data for one progress snapshot: ticks completed, total ticks and display text.
 * IMsiProgressCounter raises it through ProgressChanged.
 */
namespace Telerik.CommonInstaller.Installation.Helpers
{
    using System;

    public class ProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Values are stored exactly as given. Nothing keeps completed within total or total above
        /// zero, so a percentage calculation must guard against dividing by zero.
        /// </summary>
        public ProgressChangedEventArgs(int completedProgress, int totalProgress, string progressText)
        {
            this.CompletedProgress = completedProgress;
            this.TotalProgress = totalProgress;
            this.ProgressText = progressText;
        }

        public int CompletedProgress { get; set; }

        public int TotalProgress { get; set; }

        public string ProgressText { get; set; }
    }
}
