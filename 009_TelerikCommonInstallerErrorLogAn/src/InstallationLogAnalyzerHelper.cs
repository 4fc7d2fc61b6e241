/*
 * Static entry point: it gets the log content for a path from the shared analyzer, then asks the
 * same analyzer for the error category name and returns it unchanged.
 */
using Telerik.CommonInstaller.ErrorLogAnalysis.DataModel;
using Telerik.CommonInstaller.SystemWrappers;
using System.Xml.Serialization;
using Telerik.CommonInstaller.ErrorLogAnalysis;

namespace Telerik.CommonInstaller.ErrorLogAnalysis
{
    public class InstallationLogAnalyzerHelper
    {
        /// <summary>
        /// Read once when the type initialises, so every call uses the same analyzer instance.
        /// </summary>
        private static readonly InstallationLogAnalyzer installationLogAnalyzer = InstallationLogAnalyzer.Instance;

        public static string GetErrorCategoryFromLogFilePath(string logFilePath)
        {
            string analysisLog = installationLogAnalyzer.GetLogFileContent(logFilePath);

           string errorCategoryName =  installationLogAnalyzer.GetErrorCategoryName(analysisLog);

           return errorCategoryName;
        }
    }
}
