/*
 * Adds an installation log file to a product installation error. Both the report and the text
 * analysis then use the log's contents. The report details become the error details followed by
 * the log text, or a short marker when there is no path or no file. The log-aware text helper
 * analyses that full report text.
 */
using System.IO;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.ErrorLogAnalysis;

namespace Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation
{
    public class ProductInstallationLogErrorInfo : ProductInstallationErrorInfo
    {
        private const string NoLogMessage = "None";
        
        private const string LogFileMissingMessage = "Log file missing";

        public ProductInstallationLogErrorInfo(
            string shortDescription,
            string details,
            string logFilePath,
            ProductInfo productInfo,
            string operationTitle,
            string installerName,
            ErrorClassifier errorClassifier)
            : base(shortDescription, details, productInfo, operationTitle, installerName, errorClassifier)
        {
            this.LogFilePath = logFilePath;
        }

        public string LogFilePath { get; private set; }

        /// <summary>
        /// Returns the whole formatted report, whose details come from GetErrorLog through the
        /// overridden GetReportDetails.
        /// </summary>
        public virtual string GetLogFileContent()
        {
            return this.GetReport();
        }

        protected override string GetReportDetails()
        {
            return GetErrorLog();
        }

        protected override ErrorTextHelper CreateErrorTextHelper()
        {
            // The analyzer's categories come from the shared configuration service's error
            // classifier, read each time a helper is created.
            InstallationLogAnalyzer instalationLogAnalyzer = new InstallationLogAnalyzer(ConfigurationInfoService.Instance.ErrorClassifier.ErrorCategories);
            return new InstallationLogErrorTextHelper(instalationLogAnalyzer, this);
        }

        private string GetErrorLog()
        {
            // A null or empty path yields the details followed by "None" rather than an error.
            if (string.IsNullOrEmpty(LogFilePath))
            {
                return this.Details + System.Environment.NewLine + NoLogMessage;
            }

            // A path to a file that does not exist yields the details followed by "Log file
            // missing".
            if (!File.Exists(LogFilePath))
            {
                return this.Details + System.Environment.NewLine + LogFileMissingMessage;
            }

            // The whole log is read into memory and appended after the details on a new line.
            using (StreamReader reader = new StreamReader(LogFilePath))
            {
                return this.Details + System.Environment.NewLine + reader.ReadToEnd();
            }
        }
    }
}
