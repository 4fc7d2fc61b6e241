/*
 * Formats installer error reports and sends them through one static error-notification client.
 * Each send turns the report into a subject and a body, then passes both with a configured product
 * code and either a contact e-mail or the current user's converted credential.
 */
namespace Telerik.CommonInstaller.Application.Services
{
    using System.Configuration;

    using Telerik.CommonInstaller.Application.ErrorReports;
    using Telerik.CommonInstaller.ErrorNotificationService;
    using Telerik.WebSite.DataContracts;

    public partial class ErrorReportingService : IErrorReportingService
    {
        /// <summary>
        /// Uses COMMONINSTALLER when the app setting is missing or empty; the value is read once,
        /// when the instance is constructed.
        /// </summary>
        private readonly string telerikInstallerProductCode = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["TelerikInstallerProductCode"]) ?
            ConfigurationManager.AppSettings["TelerikInstallerProductCode"] : "COMMONINSTALLER";

        /// <summary>
        /// Built once by the static constructor and shared by every instance.
        /// </summary>
        private static readonly ErrorNotificationClient Client;
        private static ErrorReportingService instance;

        static ErrorReportingService()
        {
            Client = new ErrorNotificationClient();
        }

        /// <summary>
        /// Created on first access and reused for every later call.
        /// </summary>
        public static ErrorReportingService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ErrorReportingService();
                }

                return instance;
            }
        }

        public void SendErrorReport(IErrorReport errorReport, string email)
        {
            var formattedReport = CreateFormattedReport(errorReport);
            Client.LogErrorNotification(formattedReport.Subject, formattedReport.Report, this.telerikInstallerProductCode, email);
        }

        /// <summary>
        /// Like SendErrorReport, but identifies the sender by the credential from
        /// GetConvertedUserCredential instead of an e-mail.
        /// </summary>
        public void SendAuthenticatedErrorReport(IErrorReport errorReport)
        {
            var formattedReport = CreateFormattedReport(errorReport);
            var userCredential = GetConvertedUserCredential();  
            Client.LogErrorNotification(formattedReport.Subject, formattedReport.Report, this.telerikInstallerProductCode, userCredential);
        }

        private static FormattedReport CreateFormattedReport(IErrorReport errorReport)
        {
            string subject = errorReport.GetSubject();
            string report = errorReport.GetFormattedReport();
            return new FormattedReport(subject, report);
        }

        /// <summary>
        /// Immutable pair of subject and body, set only through the constructor.
        /// </summary>
        private class FormattedReport
        {
            public FormattedReport(string subject, string report)
            {
                this.Subject = subject;
                this.Report = report;
            }

            public string Subject { get; private set; }
            public string Report { get; private set; }
        }
    }
}
