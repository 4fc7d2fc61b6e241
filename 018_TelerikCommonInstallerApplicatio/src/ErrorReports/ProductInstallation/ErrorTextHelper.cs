/*
 * Builds the user-facing error type, overview and suggested solution for a failed product install
 * from the error's classifier. Download and installation failures, for Telerik or other products,
 * each get their own wording. Anything else falls back to generic text. The overview and solution
 * methods are virtual, so a subclass can replace them with log-based text and call back here as a
 * fallback.
 */
namespace Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation
{
    public class ErrorTextHelper
    {
        /// <summary>
        /// Each {0} receives the operation title with its first letter lowercased, so it reads as
        /// the end of the sentence.
        /// </summary>
        private const string DownloadErrorFormatString = "An error occurred while {0}";
        private const string GenericInstallErrorFormatString = "A fatal error occurred while {0}";
        private const string UnexpectedErrorString = "An unexpected error occurred";
        /// <summary>
        /// {0} is the name of the third-party installer that failed.
        /// </summary>
        private const string NonTelerikProductSolutionFormatString = "Please attempt another install of your Telerik product after downloading and installing {0} from the appropriate vendor's website.";
        private const string TelerikProductDownloadErrorSolution = "Please attempt another install or download our offline installation package from the \"Your Account\" section on the Telerik website.";
        private const string UnexpectedErrorGenericSolution = "Please submit your error report and contact Telerik support for assistance";

        private readonly ProductInstallationErrorInfo errorInfo;

        public ErrorTextHelper(ProductInstallationErrorInfo errorInfo)
        {
            this.errorInfo = errorInfo;
        }

        public string GetErrorType()
        {
            if (errorInfo.ErrorClassifier == ErrorClassifier.TelerikProductDownload ||
                errorInfo.ErrorClassifier == ErrorClassifier.NonTelerikProductDownload)
            {
                return "DownloadFailure";
            }

            // Unlisted classifier values reach the final "UnknownProductInstallationFailure"
            // string.
            if (errorInfo.ErrorClassifier == ErrorClassifier.TelerikProductInstallation ||
                errorInfo.ErrorClassifier == ErrorClassifier.NonTelerikProductInstallation)
            {
                return "InstallationFailure";
            }

            return "UnknownProductInstallationFailure";
        }

        public virtual string GetErrorOverview()
        {
            if (errorInfo.ErrorClassifier == ErrorClassifier.TelerikProductDownload ||
                errorInfo.ErrorClassifier == ErrorClassifier.NonTelerikProductDownload)
            {
                return GetErrorOverview(DownloadErrorFormatString, errorInfo.OperationTitle);
            }
            else if (errorInfo.ErrorClassifier == ErrorClassifier.TelerikProductInstallation ||
                     errorInfo.ErrorClassifier == ErrorClassifier.NonTelerikProductInstallation)
            {
                return GetErrorOverview(GenericInstallErrorFormatString, errorInfo.OperationTitle);
            }

            return UnexpectedErrorString;
        }

        public virtual string GetSolution()
        {
            // A Telerik installation failure matches neither branch and receives the generic
            // contact-support text.
            if (errorInfo.ErrorClassifier == ErrorClassifier.NonTelerikProductInstallation ||
                errorInfo.ErrorClassifier == ErrorClassifier.NonTelerikProductDownload)
            {
                return string.Format(NonTelerikProductSolutionFormatString, errorInfo.InstallerName);
            }
            else if (errorInfo.ErrorClassifier == ErrorClassifier.TelerikProductDownload)
            {
                return TelerikProductDownloadErrorSolution;
            }

            return UnexpectedErrorGenericSolution;
        }

        /// <summary>
        /// Always "Unknown" here; a subclass can return a category found by analysing a log.
        /// </summary>
        public virtual string GetInstallationErrorCategory()
        {
            return "Unknown";
        }

        /// <summary>
        /// For example, "Downloading Installer" becomes "downloading Installer", giving "An error
        /// occurred while downloading Installer".
        /// </summary>
        private string GetErrorOverview(string format, string operationTitle)
        {
            // Indexing the first character requires a non-empty operationTitle.
            var title= string.Format("{0}{1}", operationTitle[0].ToString().ToLower(), operationTitle.Substring(1));
            return string.Format(format, title);
        }
    }
}
