/*
 * Contract for the installer's client to its runtime services. It covers sign-in and sign-up,
 * access tokens, installer collection and release lookups, file locations, license creation,
 * session event logging, and metric and error reporting. Only LogSessionStartAsync takes a session
 * id; the later log methods take only the event's own fields. Several operations come in paired
 * plain and Async forms.
 */
using Telerik.CommonInstaller.DataModels;
using Telerik.Entitlement.DataModels;
using Telerik.REST.Client;
using Telerik.REST.Client.Models;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Telerik.CommonInstaller.DataAccess.Events;

namespace Telerik.CommonInstaller.DataAccess
{
    /// <summary>
    /// Basic interface for runtime service client.
    /// </summary>
    public interface IRuntimeServiceClient
    {
        event EventHandler<ErrorEventArgs> WebExceptionOccurred;

        ClientSettings ClientSettings { get; }

        IRestClient RestClient { get; }

        IDownloadsService DownloadsService { get; }

        SubscriptionRemainder[] GetSubscriptionRemainders(int daysAgo, int daysAfter);

        SignupStatus SignUp(UserInfo user);

        /// <summary>
        /// Sign-in with credentials returns a bool, while the authorization-code overload returns
        /// nothing.
        /// </summary>
        bool SetCurrentUser(string username, string password);

        /// <summary>
        /// productCode defaults to null, so callers may leave it out.
        /// </summary>
        AccessToken GetAccessToken(string appProtocol, string appName, string productCode = null);

        void SetUserAccessToken(AccessToken accessToken);

        void SetCurrentUser(string authorizationCode, string redirectUri, string provider);

        bool CheckIsRefreshTokenValid(string refreshToken);

        DownloadsInstallerInfo GetInstallerCollection(string installerCollectionCode);
        
        Release[] GetPublicDownloads(string[] productCodes);

        Release[] GetPublicDownloads(string[] productCodes, string[] fileTags);

        Release[] GetPurchasedMSIDownloads(string[] productCodes);

        Release[] GetPurchasedDownloads(string[] productCodes);

        string GetFileLocation(DownloadOptionFile file);

        string GetUnsecureFileLocation(DownloadOptionFile file);

        /// <summary>
        /// Unlike IDownloadsService.CreateLicense, this method takes no session id.
        /// </summary>
        JObject CreateLicense(DownloadOptionFile file);

        /// <summary>
        /// It receives no workflow type, although the SessionStart event holds one.
        /// </summary>
        void LogSessionStartAsync(Guid sessionId, DownloadsInstallerInfo productInfo, Guid machineId, string machineThumbprint);

        /// <summary>
        /// Only session end and user cancellation have both a plain and an Async form, and the
        /// final action has only a plain one.
        /// </summary>
        void LogSessionEnd(string status);

        void LogSessionEndAsync(string status);

        void LogUserSelectionAsync(ProductSelection[] productSelections);

        /// <summary>
        /// The arguments match BlockedProductInstallationIntention's constructor one-to-one.
        /// </summary>
        void LogBlockedProductInstallationIntentionAsync(string productCode, string productName, List<string> missingPrerequisites);

        void LogUserAuthenticationAsync(string authenticationType);

        void LogUserCancelation(string stepName, int stepNumber);

        void LogUserCancelationAsync(string stepName, int stepNumber);

        void LogFileDownloadStartAsync(DownloadOptionFile downloadFile);

        void LogFileDownloadEndAsync(DownloadOptionFile downloadFile, string status, int elapsedSeconds);

        void LogInstallationStartAsync(DownloadOptionFile downloadFile);

        /// <summary>
        /// The arguments match InstallationEnd's constructor, in the same order.
        /// </summary>
        void LogInstallationEndAsync(DownloadOptionFile downloadFile, JObject licenseInfo, string status, int elapsedSeconds);

        void LogFinalAction(string finalActionType);

        /// <summary>
        /// The arguments match StepTiming's constructor, in the same order.
        /// </summary>
        void LogStepTimingAsync(string stepName, int stepNumber, int visitNumber, double time);

        /// <summary>
        /// Metrics and errors take a payload dictionary with no session id, unlike the matching
        /// IDownloadsService methods.
        /// </summary>
        void ReportMetricsAsync(string metricsType, IDictionary<string, object> payload);

        void ReportMetrics(string metricsType, IDictionary<string, object> payload);

        void ReportError(string errorType, IDictionary<string, object> payload);

        void ReportErrorAsync(string errorType, IDictionary<string, object> payload);
    }
}
