/*
 * Writes each report as text to a file named from the local clock, resolved against the current
 * directory. A write failure is logged through the logging service and not thrown.
 */
using System;
using System.Globalization;
using System.IO;

namespace Telerik.CommonInstaller.Logging
{
    public class ReportingService : IReportingService
    {
        public ReportingService()
        {
            this.Logger = new LoggingService();
        }

        protected ILoggingService Logger { get; set; }

        public void SendReport(string report)
        {
            try
            {
                File.WriteAllText(
                    this.GetUniqueFileName(),
                    report);
            }
            catch(Exception ex)
            {
                // Any exception from the write is caught here and only logged, so SendReport never
                // reports failure to its caller.
                var errorMessage = string.Format("Failed to send a report.\n\n{0}", ex.ToString());
                this.Logger.LogError(errorMessage);
            }
        }

        protected virtual string GetUniqueFileName()
        {
            // Hour 14, minute 5, second 9 and millisecond 7 give a name ending "_14-05-09-007",
            // with no extension; invariant format keeps the separators the same under every
            // culture.
            return DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff", DateTimeFormatInfo.InvariantInfo);
        }
    }
}
