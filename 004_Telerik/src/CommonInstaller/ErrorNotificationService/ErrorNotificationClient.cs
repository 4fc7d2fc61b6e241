/*
 * Sends error reports through the proxy inherited from the base class. One overload sends with an
 * empty user name, adds the trimmed email to the subject and ignores one specific fault; the other
 * sends with the caller's credential and lets every exception propagate.
 */
namespace Telerik.CommonInstaller.ErrorNotificationService
{
    #region Using Directives

    using System.ServiceModel;

    using Telerik.WebSite.DataContracts;
    using Telerik.WebSite.DataContracts.Support;

    #endregion


    public class ErrorNotificationClient : ErrorNotificationClientBase
    {
        public void LogErrorNotification(string subject, string report, string productCode, string email)
        {
            if (email != null)
            {
                email = email.Trim(' ');
            }

            if (!string.IsNullOrEmpty(email))
            {
                subject = string.Format("{0} ({1})", subject, email);
            }

            try
            {
                var client = this.Client;

                var generalFeedback = new GeneralFeedback
                {
                    ProductCode = productCode,
                    Description = report,
                    Title = subject
                };

                // Only Name is set, to an empty string; the other credential fields keep their
                // defaults.
                var userCredentials = new UserCredential { Name = string.Empty };

                client.AddNewErrorNotification(generalFeedback, userCredentials);

            }
            catch (FaultException<string> faultException)
            {
                // A string fault whose message begins with this text is ignored; any other string
                // fault is rethrown with its stack, and other exception types are not caught here.
                if (!faultException.Message.StartsWith("Invalid login credentials"))
                {
                    throw;
                }
            }
        }


        public void LogErrorNotification(string subject, string report, string productCode, UserCredential credential)
        {
            var client = this.Client;

            var generalFeedback = new GeneralFeedback
            {
                ProductCode = productCode,
                Description = report,
                Title = subject
            };

            // No fault handling here: any fault from the service reaches the caller.
            client.AddNewErrorNotification(generalFeedback, credential);
        }
    }
}
