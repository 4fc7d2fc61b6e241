using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Telerik.REST.Client.Models;
using Telerik.CommonInstaller.DataModels;

namespace Telerik.CommonInstaller.DataAccess
{
    public interface IDownloadsService
    {
        /// <summary>
        /// From the Privacy Agreement page we are listening to the PrivacyAgreementConsentProvided event which set BI to be on.
        /// Until then no metrics for the session are resent to api.
        /// </summary>
        /// <param name="privacyAgreementConsentProvider"></param>
        void SetPrivacyAgreementConsentProvider(Privacy.IPrivacyAgreementConsentProvider privacyAgreementConsentProvider);

        bool SetUser(string username, string password);

        void SetUser(string authorizationCode, string redirectUri, string provider);

        void SetUserAccessToken(AccessToken accessToken);

        AccessToken GetUserAccessToken();

        bool CheckIsRefreshTokenValid(string refreshToken);

        SignupStatus SignUp(UserInfo user);

        DownloadsInstallerInfo GetAvailableProducts(string configurationCode);

        Release[] GetPublicDownloads(string[] productCodes);

        Release[] GetPublicDownloads(string[] productCodes, string[] fileTags);

        Release[] GetPurchasedMSIDownloads(string[] productCodes);

        Release[] GetPurchasedDownloads(string[] productCodes, string[] fileTags);

        Release[] GetPurchasedDownloads(string[] productCodes);

        void ReportMetrics(string metricsType, IDictionary<string, object> metricsPayload, Guid sessionId);

        void ReportError(string errorType, IDictionary<string, object> errorPayload, Guid sessionId);

        JObject CreateLicense(DownloadOptionFile file, Guid sessionId);

        /// <summary>
        /// Obtain the Url of the inclued file.
        /// </summary>
        /// <param name="file">Download option file</param>
        /// <returns>Url based on the current HTTPS setting</returns>
        string GetFileLocation(DownloadOptionFile file);

        /// <summary>
        /// Obtain the Url of the inclued file.
        /// </summary>
        /// <param name="file">Download option file</param>
        /// <returns>Obtain unsecure Url to the file request the secure url fails</returns>
        string GetUnsecureFileLocation(DownloadOptionFile file);
    }
}
