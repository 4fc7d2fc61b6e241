/*
 * Crash report whose details come from the caller's text plus the contents of a log file,
 * formatted with the same shared string as the exception report.
 */
using System;
using System.IO;

namespace Telerik.CommonInstaller.Application.ErrorReports
{
    public class LogErrorReport : Application.IApplicationCrashErrorInfo
    {
        /// <summary>
        /// Written in place of log content when no path was given; the next constant is used when
        /// the path points to no file.
        /// </summary>
        private const string NoLogMessage = "None";
        private const string LogFileMissingMessage = "Log file missing";

        public LogErrorReport(string shortDescription, string details, string logFilePath, string productName)
        {
            this.ShortDescription = shortDescription;
            this.LogFilePath = logFilePath;
            this.ProductName = productName;
            this.Details = details;
        }

        public string ShortDescription { get; private set; }

        public string ProductName { get; private set; }

        public string LogFilePath { get; private set; }

        public string Details { get; private set; }

        /// <summary>
        /// The log file is read again on every call, so the report reflects its contents at that
        /// moment.
        /// </summary>
        public string GetFormattedReport()
        {
            return string.Format(
                ProductInstallation.ProductInstallationErrorInfo.ReportErrorFormatString,
                Environment.NewLine,
                Helpers.ApplicationVersionHelper.ApplicationVersion,
                this.ShortDescription,
                this.GetErrorLog());
        }

        /// <summary>
        /// The result always starts with Details and a newline; a null Details gives just the
        /// newline. Then comes "None" for an empty path, "Log file missing" for a path with no
        /// file, and otherwise the whole file.
        /// </summary>
        private string GetErrorLog()
        {
            if (string.IsNullOrEmpty(this.LogFilePath))
            {
                return this.Details + Environment.NewLine + NoLogMessage;
            }
            if (!File.Exists(this.LogFilePath))
            {
                return this.Details + Environment.NewLine + LogFileMissingMessage;
            }

            using (StreamReader reader = new StreamReader(this.LogFilePath))
            {
                return this.Details + Environment.NewLine + reader.ReadToEnd();
            }
        }
    }
}
