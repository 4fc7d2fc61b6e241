/*
 * Sends feedback with the caller's credential through the same AddNewErrorNotification operation
 * the error client uses, with no fault handling.
 */
namespace Telerik.CommonInstaller.ErrorNotificationService
{
    using Telerik.WebSite.DataContracts;
    using Telerik.WebSite.DataContracts.Support;

    public class FeedbackClient : ErrorNotificationClientBase
    {
        public void LogFeedback(string subject, string report, string productCode, UserCredential credential)
        {
            var client = this.Client;

            var generalFeedback = new GeneralFeedback
            {
                ProductCode = productCode,
                Description = report,
                Title = subject
            };

            // The GeneralFeedback returned by the service is discarded.
            client.AddNewErrorNotification(generalFeedback, credential);
        }
    }
}
