/*
 * Crash report built from an exception. Its details are the optional caller text followed by the
 * exception's full ToString output, and the formatted report combines the application version, a
 * short description and those details.
 */
using System;
using Telerik.CommonInstaller.Application.Exceptions;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.Application.ErrorReports
{
    public class ExceptionErrorReport : Application.IApplicationCrashErrorInfo
    {
        private string shortDescription;

        public ExceptionErrorReport(Exception e, string productName)
            : this(e, productName, null)
        {
        }

        /// <summary>
        /// e must not be null, since its ToString is taken here. Null or empty details add nothing,
        /// so Details is then the exception text alone.
        /// </summary>
        public ExceptionErrorReport(Exception e, string productName, string details)
        {
            this.Exception = e;
            this.ProductName = productName;

            this.Details = string.Empty;
            if (!string.IsNullOrEmpty(details))
            {
                this.Details += details + Environment.NewLine;
            }
            this.Details += this.Exception.ToString();
        }

        public string ShortDescription
        {
            get
            {
                // Computed on first access and cached; if the helper returns null or empty text,
                // it is recomputed on each read.
                if (string.IsNullOrEmpty(this.shortDescription))
                {
                    this.shortDescription = ExceptionMessageHelper.GetShortDescription(this.Exception);
                }

                return this.shortDescription;
            }
        }

        public string ProductName
        {
            get;
            private set;
        }

        public Exception Exception
        {
            get;
            private set;
        }

        public string Details
        {
            get;
            private set;
        }

        public string GetFormattedReport()
        {
            // The arguments fill the shared format string in this order: 0 newline, 1 version, 2
            // short description, 3 details.
            return string.Format(
                ProductInstallation.ProductInstallationErrorInfo.ReportErrorFormatString,
                Environment.NewLine,
                ApplicationVersionHelper.ApplicationVersion,
                this.ShortDescription,
                this.Details);
        }
    }
}
