/*
 * Describes one failed product download or installation and produces a text report for it. Error
 * type, overview, solution and category come from an ErrorTextHelper, which is created on first
 * use and cached. Each of those results is also cached once it is non-null. The helper comes from
 * a virtual factory and the details from a virtual method, so subclasses can change both the text
 * source and the report body.
 */
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation
{
    public class ProductInstallationErrorInfo : IErrorReport, IErrorTroubleshootingGuide
    {
        /// <summary>
        /// {0} is the line separator, {1} the application version, {2} the short description and
        /// {3} the report details.
        /// </summary>
        internal const string ReportErrorFormatString = "Application Version: {1}{0}"
            + "Description: {2}{0}"
            + "Details:{0}"
            + "{3}{0}";

        private string errorType;
        private string solution;
        private string errorOverview;
        private string errorCategory;
        private ErrorTextHelper errorTextHelper;
        
        public ProductInstallationErrorInfo(
            string shortDescription,
            string details,
            ProductInfo productInfo,
            string operationTitle,
            string installerName,
            ErrorClassifier errorClassifier)
        {
            this.ShortDescription = shortDescription;
            this.Details = details;
            this.ProductInfo = productInfo;
            this.OperationTitle = operationTitle;
            this.InstallerName = installerName;
            this.ErrorClassifier = errorClassifier;
        }

        public string OperationTitle { get; private set; }

        public string InstallerName { get; private set; }

        public ProductInfo ProductInfo { get; private set; }

        public string ShortDescription { get; private set; }

        public string Details { get; private set; }

        public ErrorClassifier ErrorClassifier { get; private set; }

        /// <summary>
        /// Each of these cached values is recomputed on later reads if the helper returned null.
        /// </summary>
        public string ErrorType => errorType ?? (errorType = ErrorTextHelper.GetErrorType());

        public string Solution => solution ?? (solution = ErrorTextHelper.GetSolution());

        public string ErrorOverview => errorOverview ?? (errorOverview = ErrorTextHelper.GetErrorOverview());

        public string ErrorCategory => errorCategory ?? (errorCategory = ErrorTextHelper.GetInstallationErrorCategory());

        /// <summary>
        /// Creating the helper lazily rather than in the constructor lets a subclass's override run
        /// after the subclass has set its own properties.
        /// </summary>
        private ErrorTextHelper ErrorTextHelper => errorTextHelper ?? (errorTextHelper = CreateErrorTextHelper());

        public string GetReport()
        {
            var reportDetails = GetReportDetails();

            return string.Format(
                ReportErrorFormatString,
                System.Environment.NewLine,
                ApplicationVersionHelper.ApplicationVersion,
                ShortDescription,
                reportDetails);
        }

        /// <summary>
        /// The base report uses the details text as given; subclasses may replace it.
        /// </summary>
        protected virtual string GetReportDetails()
        {
            return Details;
        }

        protected virtual ErrorTextHelper CreateErrorTextHelper()
        {
            return new ErrorTextHelper(this);
        }
    }
}
