/*
 * Turns exceptions into short messages for the user and longer diagnostic text. If a web exception
 * is found in the exception, it is described by its HTTP status code first. Failing that, known
 * phrases are matched in its message, or in an inner authentication exception's message for
 * SSL/TLS failures, and the fallback is a connectivity message. Other exceptions are described by
 * their exact type after one TargetInvocationException level is unwrapped, with a generic message
 * as the default. The parameterless constructor fills the three lookup tables with defaults; the
 * other constructor takes them from the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Authentication;
using Telerik.CommonInstaller.DataAccess.Exceptions;
using Telerik.CommonInstaller.Installation.Exe;
using Telerik.CommonInstaller.Operations.Download;

namespace Telerik.CommonInstaller.Application.Exceptions
{
    public class ErrorMessageFactory
    {
        /// <summary>
        /// Returned when no table entry applies, or when unwrapping leaves no exception.
        /// </summary>
        private const string DefaultMessage = "Application needs to close";
        private const string ConnectivityErrorMessage = "Internet connectivity failure";
        private const string DownloadErrorMessage = "Download failure";
        private const string ServiceErrorMessage = "Failed to retrieve data from Telerik web service";
        private const string ExeInstallationFailedErrorMessage = "Fatal error occured during installation";

        private const string NotFoundErrorMessage = "The requested resource is currently not available on the server.";
        private const string BadGatewayErrorMessage = "An intermediate proxy server received a bad response from another proxy or the origin server.";
        private const string GatewayTimeoutErrorMessage = "An intermediate proxy server timed out while waiting for a response from another proxy or the origin server.";
        private const string ProxyAuthenticationRequiredErrorMessage = "The requested proxy requires authentication.";
        private const string ServiceUnavailableErrorMessage = "The server is temporarily unavailable.";

        /// <summary>
        /// These substrings are found with string.Contains, which is ordinal and case-sensitive.
        /// They match only when the exception text contains them exactly.
        /// </summary>
        private const string DnsExceptionErrorMessageSubstring = "The remote name could not be resolved:";
        private const string DnsErrorMessage = "The remote name could not be resolved (Possible DNS error)";

        private const string SslExceptionErrorMessageSubstring = "The request was aborted: Could not create SSL/TLS secure channel";
        private const string SslExceptionErrorMessageSubstring2 = "Could not establish trust relationship for the SSL/TLS secure channel";
        private const string SslErrorMessage = "Cannot establish secure communication with Fabrikam servers (SSL/TLS error)";

        private const string ProtocolViolationExceptionErrorMessageSubstring = "The server committed a protocol violation";
        private const string ProtocolViolationErrorMessage = "Incorrect or unsupported protocol was committed by the server";

        private const string CertificateValidationFailedErrorMessageSubstring = "The remote certificate is invalid according to the validation procedure";
        private const string CertificateValidationFailedErrorMessage = "Certificate validation for secure communication with Fabrikam servers failed. Please ensure that latest Certification Authorities updates are installed.";

        /// <summary>
        /// Keys are exact runtime types, so a subclass of a listed exception is not matched and
        /// falls to DefaultMessage.
        /// </summary>
        private readonly Dictionary<Type, string> exceptionShortDescription;
        /// <summary>
        /// Consulted only when the web exception carries an HTTP response.
        /// </summary>
        private readonly Dictionary<HttpStatusCode, string> webExceptionShortDescription;
        /// <summary>
        /// Maps a message substring to its short text. When several keys match, the first one met
        /// while enumerating the dictionary wins.
        /// </summary>
        private readonly Dictionary<string, string> webExceptionMessages;

        public ErrorMessageFactory()
        {
            this.exceptionShortDescription = new Dictionary<Type, string>();
            this.exceptionShortDescription.Add(typeof(ConnectivityException), ConnectivityErrorMessage);
            this.exceptionShortDescription.Add(typeof(DownloadOperationException), DownloadErrorMessage);
            this.exceptionShortDescription.Add(typeof(DataAccessException), ServiceErrorMessage);
            this.exceptionShortDescription.Add(typeof(ServiceDataInconsistentException), ServiceErrorMessage);
            this.exceptionShortDescription.Add(typeof(ExeInstallerException), ExeInstallationFailedErrorMessage);


            this.webExceptionShortDescription = new Dictionary<HttpStatusCode, string>();
            this.webExceptionShortDescription.Add(HttpStatusCode.NotFound, NotFoundErrorMessage);
            this.webExceptionShortDescription.Add(HttpStatusCode.BadGateway, BadGatewayErrorMessage);
            this.webExceptionShortDescription.Add(HttpStatusCode.GatewayTimeout, GatewayTimeoutErrorMessage);
            this.webExceptionShortDescription.Add(HttpStatusCode.ProxyAuthenticationRequired, ProxyAuthenticationRequiredErrorMessage);
            this.webExceptionShortDescription.Add(HttpStatusCode.ServiceUnavailable, ServiceUnavailableErrorMessage);
            // A 500 reply is shown with the same text as 503.
            this.webExceptionShortDescription.Add(HttpStatusCode.InternalServerError, ServiceUnavailableErrorMessage);

            this.webExceptionMessages = new Dictionary<string, string>();
            this.webExceptionMessages.Add(DnsExceptionErrorMessageSubstring, DnsErrorMessage);
            this.webExceptionMessages.Add(SslExceptionErrorMessageSubstring, SslErrorMessage);
            // Two different framework phrases share one SSL message.
            this.webExceptionMessages.Add(SslExceptionErrorMessageSubstring2, SslErrorMessage);
            this.webExceptionMessages.Add(ProtocolViolationExceptionErrorMessageSubstring, ProtocolViolationErrorMessage);
            this.webExceptionMessages.Add(CertificateValidationFailedErrorMessageSubstring, CertificateValidationFailedErrorMessage);
        }

        /// <summary>
        /// Uses the tables exactly as given. A null table throws only when the path that reads it
        /// is taken.
        /// </summary>
        public ErrorMessageFactory(Dictionary<Type, string> exceptionShortDescription, Dictionary<HttpStatusCode, string> webExceptionShortDescription, Dictionary<string, string> webExceptionMessages)
        {            
            this.exceptionShortDescription = exceptionShortDescription;
            this.webExceptionShortDescription = webExceptionShortDescription;
            this.webExceptionMessages = webExceptionMessages;
        }

        public string GetShortDescription(Exception exception)
        {
            var webException = InnerExceptionSearcher.GetInnerWebException(exception);
            // A web exception found by the searcher takes precedence over the outer type. Download
            // failures are the exception to this and keep their own download message.
            if (webException != null && !(exception is DownloadOperationException))
            {
                return GetShortDescription(webException);
            }
            else
            {
                // Only one level is unwrapped. For example, a TargetInvocationException around a
                // ConnectivityException gives the connectivity message, but two levels of wrapping
                // give the default.
                if (exception is TargetInvocationException)
                {
                    exception = exception.InnerException;
                }

                // Reached when a TargetInvocationException has no inner exception.
                if (exception == null)
                {
                    return DefaultMessage;
                }
                var exceptionType = exception.GetType();
                return GetShortDescription(exceptionType);
            }
        }

        public string GetDetailedDescription(Exception exception, string details)
        {
            // With null or empty details, only the exception's ToString is returned: its type,
            // message, stack and inner exceptions.
            if (string.IsNullOrEmpty(details))
            {
                return exception.ToString();
            }

            // Details go first, on their own line, ahead of the full exception text.
            return details + Environment.NewLine + exception.ToString();
        }

        private string GetShortDescription(WebException webException)
        {
            // Response is null when no HTTP reply arrived, for example on a name resolution
            // failure. In that case only the message checks below apply.
            var response = webException.Response as HttpWebResponse;
            // Example: a 502 reply returns the bad gateway text without looking at the message at
            // all.
            if (response != null && this.webExceptionShortDescription.ContainsKey(response.StatusCode))
            {
                return this.webExceptionShortDescription[response.StatusCode];
            }

            string webExceptionMessage = webException.Message;
            // For SSL/TLS failures, the innermost AuthenticationException's message replaces the
            // outer one. This lets phrases such as the certificate validation one match the
            // specific reason.
            var authEx = InnerExceptionSearcher.GetInnerMostExceptionOfType<AuthenticationException>(webException);
            if (InnerExceptionSearcher.CheckIsSslTlsError(webException) && authEx != null)
            {
                webExceptionMessage = authEx.Message;
            }

            if (webExceptionMessage != null)
            {
                // Stops at the first key contained in the message.
                foreach (var messageRelation in webExceptionMessages)
                {
                    if (webExceptionMessage.Contains(messageRelation.Key))
                    {
                        return messageRelation.Value;
                    }
                }
            }

            // Any web exception not matched by status code or by phrase is reported as a
            // connectivity failure.
            return ConnectivityErrorMessage;
        }

        private string GetShortDescription(Type exceptionType)
        {
            if (this.exceptionShortDescription.ContainsKey(exceptionType))
            {
                // Several types can share one text; both service exceptions map to the service
                // message.
                return this.exceptionShortDescription[exceptionType];
            }
            return DefaultMessage;
        }
    }

    /// <summary>
    /// Listed in the default type table, so throwing it yields the service error message.
    /// </summary>
    internal class ServiceDataInconsistentException : Exception
    {
        public ServiceDataInconsistentException()
        {
        }

        public ServiceDataInconsistentException(string message)
            : base(message)
        {
        }

        public ServiceDataInconsistentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
