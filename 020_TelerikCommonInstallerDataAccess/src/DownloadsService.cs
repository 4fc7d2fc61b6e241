/*
 * The REST client of the downloads service: sign-in and sign-up, the products of an installer
 * configuration, public and purchased releases, file locations, licences, metrics and error reports.
 * It goes through the REST client as EventsService does; sign-in goes to the token endpoint there.
 *
 * URL paths (relative to the base URLs given to the constructor; the stand-in server serves the same):
 *   downloads base
 *     POST downloads/v1/signup                                   body: UserInfo (JSON); 409 = the email is taken
 *     GET  downloads/v1/configurations/{configurationCode}       -> DownloadsInstallerInfo
 *     GET  downloads/v1/releases/public?productCodes=A,B[&fileTags=x,y]       -> Release[]
 *     GET  downloads/v1/releases/purchased?productCodes=A,B[&fileTags=x,y]    -> Release[] (the user's)
 *     GET  downloads/v1/releases/purchased/msi?productCodes=A,B               -> Release[] (the user's, MSI files)
 *     GET  downloads/v1/files/{fileId}/location?secure=true|false             -> URL (JSON string)
 *     POST downloads/v1/licenses                                 body: { File: DownloadOptionFile, SessionId } -> JSON object
 *   tracking base
 *     POST tracking/v1/metrics                                   body: { Type, SessionId, Source, Data }
 *     POST tracking/v1/errors                                    body: the same, gzipped
 * Lists in the query are comma-separated, each item escaped.
 */
namespace Telerik.CommonInstaller.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Telerik.CommonInstaller.DataAccess.Privacy;
    using Telerik.CommonInstaller.DataModels;
    using Telerik.REST.Client;
    using Telerik.REST.Client.Models;

    /// <summary>
    /// Every call goes through the shared REST client. The client holds the signed-in user, so the
    /// SetUser methods must run before the purchased-release, licence and file-location calls can
    /// act for that user.
    /// </summary>
    public class DownloadsService : IDownloadsService
    {
        private const string SignUpPath = "downloads/v1/signup";
        private const string ConfigurationPathFormat = "downloads/v1/configurations/{0}";
        private const string PublicReleasesPath = "downloads/v1/releases/public";
        private const string PurchasedReleasesPath = "downloads/v1/releases/purchased";
        private const string PurchasedMsiReleasesPath = "downloads/v1/releases/purchased/msi";
        /// <summary>
        /// {1} is written as lowercase "true" or "false" by GetFileLocation.
        /// </summary>
        private const string FileLocationPathFormat = "downloads/v1/files/{0}/location?secure={1}";
        private const string LicensesPath = "downloads/v1/licenses";
        private const string MetricsPath = "tracking/v1/metrics";
        private const string ErrorsPath = "tracking/v1/errors";

        private readonly IRestClient restClient;
        private readonly Uri downloadsBaseUrl;
        private readonly Uri trackingBaseUrl;
        /// <summary>
        /// Sent as Source in every metrics and error report.
        /// </summary>
        private readonly string logSource;

        /// <summary>
        /// Stays null until SetPrivacyAgreementConsentProvider is given a provider. While it is
        /// null, reports go out anonymously.
        /// </summary>
        private IPrivacyAgreementConsentProvider privacyAgreementConsentProvider;

        public DownloadsService(IRestClient restClient, Uri downloadsBaseUrl, Uri trackingBaseUrl, string logSource)
        {
            this.restClient = restClient;
            this.downloadsBaseUrl = downloadsBaseUrl;
            this.trackingBaseUrl = trackingBaseUrl;
            this.logSource = logSource;
        }

        /// <summary>
        /// A null argument is ignored, so once a provider is set it can be replaced but never
        /// cleared.
        /// </summary>
        public void SetPrivacyAgreementConsentProvider(IPrivacyAgreementConsentProvider privacyAgreementConsentProvider)
        {
            if (privacyAgreementConsentProvider != null && this.privacyAgreementConsentProvider != privacyAgreementConsentProvider)
            {
                this.privacyAgreementConsentProvider = privacyAgreementConsentProvider;
            }
        }

        /// <summary>
        /// Returns false only for an HTTP 400, which is how rejected credentials come back. Any
        /// other WebException, or a WebException with no response, is rethrown.
        /// </summary>
        public bool SetUser(string username, string password)
        {
            try
            {
                this.restClient.SetUser(username, password);
                return true;
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response != null && response.StatusCode == HttpStatusCode.BadRequest)
                {
                    return false;
                }
                throw;
            }
        }

        /// <summary>
        /// Signs in with an authorization code from an external provider. Failures are not caught
        /// here.
        /// </summary>
        public void SetUser(string authorizationCode, string redirectUri, string provider)
        {
            this.restClient.SetUser(authorizationCode, redirectUri, provider);
        }

        public void SetUserAccessToken(AccessToken accessToken)
        {
            this.restClient.SetUserAccessToken(accessToken);
        }

        public AccessToken GetUserAccessToken()
        {
            return this.restClient.GetUserAccessToken();
        }

        public bool CheckIsRefreshTokenValid(string refreshToken)
        {
            return this.restClient.CheckIsRefreshTokenValid(refreshToken);
        }

        /// <summary>
        /// A WebException with no HTTP response, such as a connection failure, is rethrown. A 409
        /// gives Conflict, and any other HTTP status gives Failure.
        /// </summary>
        public SignupStatus SignUp(UserInfo user)
        {
            try
            {
                this.Execute(this.downloadsBaseUrl, SignUpPath, "POST", user);
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response == null)
                {
                    throw;
                }

                return response.StatusCode == HttpStatusCode.Conflict ? SignupStatus.Conflict : SignupStatus.Failure;
            }

            // The new account signs in at once, so its access token is there for the caller.
            this.restClient.SetUser(user.Email, user.Password);
            // If the sign-in above throws, the exception propagates even though the account was
            // already created.
            return SignupStatus.Success;
        }

        public DownloadsInstallerInfo GetAvailableProducts(string configurationCode)
        {
            // The code is escaped so that it stays one path segment. For example, "a b" becomes
            // "a%20b".
            string path = string.Format(ConfigurationPathFormat, Uri.EscapeDataString(configurationCode));
            return JsonConvert.DeserializeObject<DownloadsInstallerInfo>(this.Execute(this.downloadsBaseUrl, path, "GET"));
        }

        public Release[] GetPublicDownloads(string[] productCodes)
        {
            // With a null tag list, no fileTags parameter is sent at all.
            return this.GetReleases(PublicReleasesPath, productCodes, null);
        }

        public Release[] GetPublicDownloads(string[] productCodes, string[] fileTags)
        {
            return this.GetReleases(PublicReleasesPath, productCodes, fileTags);
        }

        public Release[] GetPurchasedMSIDownloads(string[] productCodes)
        {
            return this.GetReleases(PurchasedMsiReleasesPath, productCodes, null);
        }

        public Release[] GetPurchasedDownloads(string[] productCodes, string[] fileTags)
        {
            return this.GetReleases(PurchasedReleasesPath, productCodes, fileTags);
        }

        public Release[] GetPurchasedDownloads(string[] productCodes)
        {
            return this.GetReleases(PurchasedReleasesPath, productCodes, null);
        }

        public void ReportMetrics(string metricsType, IDictionary<string, object> metricsPayload, Guid sessionId)
        {
            this.Report(MetricsPath, metricsType, metricsPayload, sessionId, false);
        }

        public void ReportError(string errorType, IDictionary<string, object> errorPayload, Guid sessionId)
        {
            this.Report(ErrorsPath, errorType, errorPayload, sessionId, true);
        }

        public JObject CreateLicense(DownloadOptionFile file, Guid sessionId)
        {
            // The anonymous object serializes as {"File": ..., "SessionId": ...}, and the reply
            // must be a JSON object, or JObject.Parse throws.
            return JObject.Parse(this.Execute(this.downloadsBaseUrl, LicensesPath, "POST", new { File = file, SessionId = sessionId }));
        }

        public string GetFileLocation(DownloadOptionFile file)
        {
            return this.GetFileLocation(file, true);
        }

        public string GetUnsecureFileLocation(DownloadOptionFile file)
        {
            return this.GetFileLocation(file, false);
        }

        private string GetFileLocation(DownloadOptionFile file, bool secure)
        {
            string path = string.Format(FileLocationPathFormat, file.FileId.ToString("D"), secure ? "true" : "false");
            // The reply is a JSON string, so it is deserialized rather than used as it comes.
            return JsonConvert.DeserializeObject<string>(this.Execute(this.downloadsBaseUrl, path, "GET"));
        }

        private Release[] GetReleases(string path, string[] productCodes, string[] fileTags)
        {
            // Each code is escaped and the codes are joined with commas. For example, {"A B", "C"}
            // gives "?productCodes=A%20B,C". An empty array gives "?productCodes=", and a null
            // array throws ArgumentNullException from Select.
            string query = "?productCodes=" + JoinEscaped(productCodes);
            // Only null omits the tags. An empty array still appends "&fileTags=".
            if (fileTags != null)
            {
                query += "&fileTags=" + JoinEscaped(fileTags);
            }

            return JsonConvert.DeserializeObject<Release[]>(this.Execute(this.downloadsBaseUrl, path + query, "GET"));
        }

        private void Report(string path, string type, IDictionary<string, object> payload, Guid sessionId, bool shouldArchiveRequestBody)
        {
            // The payload goes under Data, next to the type, session and the source given at
            // construction.
            var report = new { Type = type, SessionId = sessionId, Source = this.logSource, Data = payload };
            string json = JsonConvert.SerializeObject(report);

            WebHeaderCollection responseHeaders;
            // Only reports pass the anonymity flag. Error bodies are archived before sending and
            // metrics bodies are not.
            this.restClient.ExecuteRequest(Combine(this.trackingBaseUrl, path), "POST", out responseHeaders, json,
                executeAnonymously: this.CheckShouldExecuteAnonymously(), shouldArchiveRequestBody: shouldArchiveRequestBody);
        }

        private string Execute(Uri baseUrl, string path, string method, object body = null)
        {
            // A null body is passed on as null JSON rather than as the text "null".
            string json = body == null ? null : JsonConvert.SerializeObject(body);

            WebHeaderCollection responseHeaders;
            // The response headers are discarded, and the body text is returned for the caller to
            // parse.
            return this.restClient.ExecuteRequest(Combine(baseUrl, path), method, out responseHeaders, json);
        }

        /// <summary>
        /// Reports go out under the user's identity only when a provider exists and says consent
        /// was given.
        /// </summary>
        private bool CheckShouldExecuteAnonymously()
        {
            if (this.privacyAgreementConsentProvider == null)
            {
                return true;
            }

            return !this.privacyAgreementConsentProvider.ConsentProvided;
        }

        private static string JoinEscaped(IEnumerable<string> values)
        {
            // Commas inside a value are escaped to %2C, so they cannot split one item into two.
            return string.Join(",", values.Select(Uri.EscapeDataString));
        }

        private static string Combine(Uri baseUrl, string relativeUrl)
        {
            // Plain concatenation: the base's AbsoluteUri must end in '/'. Otherwise the relative
            // path is glued onto the base's last segment.
            return baseUrl.AbsoluteUri + relativeUrl;
        }
    }
}
