/*
 * Extends the classifier-based error text with text found by analysing an installation log. For
 * Telerik installation failures, the log content is passed to the analyzer first. If it yields no
 * overview or solution, the base class's classifier-based text is used. The log content is read
 * through the error info on first use and then cached for all three methods.
 */
using Telerik.CommonInstaller.ErrorLogAnalysis;

namespace Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation
{
    public class InstallationLogErrorTextHelper : ErrorTextHelper
    {
        private readonly InstallationLogAnalyzer installationLogAnalyzer;
        private readonly ProductInstallationLogErrorInfo errorInfo;
        private string logFileContent;

        public InstallationLogErrorTextHelper(InstallationLogAnalyzer installationLogAnalyzer, ProductInstallationLogErrorInfo errorInfo)
            : base(errorInfo)
        {
            this.installationLogAnalyzer = installationLogAnalyzer;
            this.errorInfo = errorInfo;
        }

        /// <summary>
        /// Only a non-null result is cached; a null from GetLogFileContent causes a new read on the
        /// next access.
        /// </summary>
        private string LogFileContent => logFileContent ?? (logFileContent = errorInfo.GetLogFileContent());

        public override string GetErrorOverview()
        {
            // Log analysis is only tried for Telerik installation failures with non-empty content;
            // every other classifier uses the base wording.
            if (errorInfo.ErrorClassifier == ErrorClassifier.TelerikProductInstallation &&
                !string.IsNullOrEmpty(LogFileContent))
            {
                var logErrorOverview = installationLogAnalyzer.GetErrorOverview(LogFileContent);
                if (!string.IsNullOrEmpty(logErrorOverview))
                {
                    return logErrorOverview;
                }
            }

            return base.GetErrorOverview();
        }

        public override string GetSolution()
        {
            if (errorInfo.ErrorClassifier == ErrorClassifier.TelerikProductInstallation &&
                !string.IsNullOrEmpty(LogFileContent))
            {
                var logErrorSolution = installationLogAnalyzer.GetSolution(LogFileContent);
                if (!string.IsNullOrEmpty(logErrorSolution))
                {
                    return logErrorSolution;
                }
            }

            return base.GetSolution();
        }

        /// <summary>
        /// Unlike the other overrides, this asks the analyzer for a category regardless of
        /// classifier and even when the content is empty.
        /// </summary>
        public override string GetInstallationErrorCategory()
        {
            return installationLogAnalyzer.GetErrorCategoryName(LogFileContent);
        }
    }
}
