/*
 * Acts as a process-wide gateway to the installer's remote services. InitializeService creates the
 * one instance, which builds two SSO clients at once; a shared REST client and the downloads,
 * events and entitlement services are created on first use from configuration resources. Public
 * calls go through a few wrappers that apply ExecuteWithRetry and then either turn failures into
 * data-access exceptions, swallow them, or report them as metrics. Telemetry methods stamp each
 * event with the session id as it is when they are called, and most send it on a thread-pool
 * thread so the caller does not wait.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using System.Threading;
using Telerik.CommonInstaller.DataAccess.Events;
using Telerik.CommonInstaller.DataAccess.Exceptions;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.DataAccess.Login;
using Telerik.CommonInstaller.DataModels;
using Telerik.Entitlement;
using Telerik.Entitlement.DataModels;
using Telerik.REST.Client;
using Telerik.REST.Client.Models;
using Telerik.Sso;
using Telerik.Sso.Browser;

namespace Telerik.CommonInstaller.DataAccess
{
    /// <summary>
    /// The web service client.
    /// </summary>
    public class RuntimeServiceClient : IRuntimeServiceClient
    {
        /// <summary>
        /// Resource ids passed to ConfigurationLoader.Load. Each one yields a configuration whose
        /// appSettings hold endpoints and client ids.
        /// </summary>
        private const string RuntimeServiceClientConfigResourceId = "Telerik.CommonInstaller.DataAccess.RuntimeServiceClient.config";
        private const string EntitlementServiceConfigFileResourceId = "Telerik.CommonInstaller.DataAccess.TelerikEntitlementService.config";
        private const string SsoClientConfigResourceId = "Telerik.CommonInstaller.DataAccess.SsoClient.config";
        private const string EntitlementServiceEndpointKey = "entitlement_service_base_endpoint";

        /// <summary>
        /// Format string whose single placeholder receives connectivityIssuesRetryAttemptCount when
        /// retrying is finally declined.
        /// </summary>
        private static readonly string ConnectivityExceptionMessage = "Failed to connect to a web service. Retry attempts count: {0}";
        private static readonly string ServiceExceptionMessage = "Failed to retrieve data from a web service.";

        /// <summary>
        /// Counts how many times the user has accepted a retry through WebExceptionOccurred in the
        /// current chain of failures. It is static, so it is shared by every caller, and it is
        /// reset to 0 whenever a chain ends in success or in a ConnectivityException.
        /// </summary>
        private static int connectivityIssuesRetryAttemptCount = 0;

        private static RuntimeServiceClient instance;

        private readonly string logSource;
        private ClientSettings clientSettings;
        private IRestClient restClient;
        private IDownloadsService downloadsService;
        private IEventsService eventsService;
        private IEntitlementServiceClient entitlementService;
        private ISsoClient ssoClientAdminUser;
        private ISsoClient ssoClientRegularUser;
        /// <summary>
        /// Stays Guid.Empty until LogSessionStartAsync sets it. Every event and metric sends the
        /// value it holds when the logging method is called.
        /// </summary>
        private Guid sessionId;
        /// <summary>
        /// Read only when EventsService is first created, so it decides once between the real and
        /// the null events service.
        /// </summary>
        private bool suppressEvents;

        /// <summary>
        /// Private so that instances are created only through InitializeService. Both SSO clients
        /// are built here, so a missing SSO configuration key fails construction itself rather than
        /// a later login.
        /// </summary>
        private RuntimeServiceClient(string logSource)
        {
            this.logSource = logSource;
            this.sessionId = Guid.Empty;
            this.InitializeSsoClient();
        }

        /// <summary>
        /// Event for web exception occurrences.
        /// </summary>
        public event EventHandler<ErrorEventArgs> WebExceptionOccurred;

        /// <summary>
        /// Throws instead of creating lazily, because the instance needs a log source.
        /// InitializeService must run before any use, including the default UserInfoService
        /// constructor.
        /// </summary>
        public static RuntimeServiceClient Instance
        {
            get
            {
                if (instance == null)
                {
                    throw new InvalidOperationException("RuntimeServiceClient is not initialized. You need to initialize the service before you can use it!");
                }

                return instance;
            }
        }

        /// <summary>
        /// Loaded once and then cached. A missing key makes the Settings indexer return null, and
        /// reading Value then throws on first access.
        /// </summary>
        public ClientSettings ClientSettings
        {
            get
            {
                if (this.clientSettings == null)
                {
                    AppSettingsSection settingsSection = (AppSettingsSection)ConfigurationLoader.Load(RuntimeServiceClientConfigResourceId).GetSection("appSettings");
                    this.clientSettings = new ClientSettings
                    {
                        DownloadsServicesBaseUrl = settingsSection.Settings["downloads_service_base_endpoint"].Value,
                        TrackingServicesBaseUrl = settingsSection.Settings["tracking_service_base_endpoint"].Value,
                        TelerikIssuerAuthorizeEndpoint = settingsSection.Settings["telerik_authorize_endpoint"].Value,
                        TelerikIssuerTokenEndpoint = settingsSection.Settings["telerik_token_endpoint"].Value,
                        FederationIssuerTokenEndpoint = settingsSection.Settings["federation_token_endpoint"].Value,
                        ClientId = settingsSection.Settings["client_id"].Value,
                        ClientSecret = settingsSection.Settings["client_secret"].Value
                    };
                }

                return this.clientSettings;
            }
        }

        /// <summary>
        /// One REST client serves the downloads, events and entitlement services and the default
        /// UserInfoService. A token set on it through any of them applies to all.
        /// </summary>
        public IRestClient RestClient
        {
            get
            {
                if (this.restClient == null)
                {
                    this.restClient = new RestClient(this.ClientSettings);
                }

                return this.restClient;
            }
        }

        /// <summary>
        /// Uri construction throws on a null or malformed base URL from ClientSettings, so a bad
        /// configuration surfaces on the first downloads call.
        /// </summary>
        public virtual IDownloadsService DownloadsService
        {
            get
            {
                if (this.downloadsService == null)
                {
                    this.downloadsService = new DownloadsService(this.RestClient, new Uri(this.ClientSettings.DownloadsServicesBaseUrl),
                        new Uri(this.ClientSettings.TrackingServicesBaseUrl), logSource);
                }

                return this.downloadsService;
            }
        }

        /// <summary>
        /// The choice is cached, so SetSuppressEvents only takes effect if it is called before the
        /// first access. When events are suppressed, NullEventsService takes every Log* call
        /// instead of the tracking endpoint.
        /// </summary>
        public virtual IEventsService EventsService
        {
            get
            {
                if (this.eventsService == null)
                {
                    if (!suppressEvents)
                    {
                        this.eventsService = new EventsService(this.RestClient,
                                new Uri(this.ClientSettings.TrackingServicesBaseUrl), logSource);
                    }
                    else
                    {
                        this.eventsService = new NullEventsService();
                    }
                }

                return this.eventsService;
            }
        }

        /// <summary>
        /// The endpoint comes from a separate configuration resource. It is applied through the
        /// IEntitlementServiceClientConfig cast, so the object EntitlementServiceClient creates
        /// must implement that interface.
        /// </summary>
        public IEntitlementServiceClient EntitlementService
        {
            get
            {
                if (this.entitlementService == null)
                {
                    this.entitlementService = new EntitlementServiceClient(this.RestClient);
                    string entitlementServiceEndpoint = ConfigurationLoader.Load(EntitlementServiceConfigFileResourceId).AppSettings.Settings[EntitlementServiceEndpointKey].Value;
                    ((IEntitlementServiceClientConfig)this.entitlementService).SetEnvironment(entitlementServiceEndpoint);
                }

                return this.entitlementService;
            }
        }

        /// <summary>
        /// A second call is ignored, so the log source from the first call is kept for the life of
        /// the process.
        /// </summary>
        public static void InitializeService(string logSource)
        {
            if (instance == null)
            {
                instance = new RuntimeServiceClient(logSource);
            }
        }

        public void SetSuppressEvents(bool suppressEvents)
        {
            this.suppressEvents = suppressEvents;
        }

        /// <summary>
        /// Unlike the other service calls, this bypasses the retry and exception-mapping wrappers,
        /// so entitlement failures reach the caller unchanged.
        /// </summary>
        public virtual SubscriptionRemainder[] GetSubscriptionRemainders(int daysAgo, int daysAfter)
        {
            return this.EntitlementService.GetSubscriptionRemainders(daysAgo, daysAfter);
        }

        public virtual SignupStatus SignUp(UserInfo user)
        {
            return this.ExecuteWebServiceCall(() => (this.DownloadsService.SignUp(user)));
        }

        /// <summary>
        /// Failures come back as DataAccessServerException, ConnectivityException or
        /// DataAccessException rather than as false.
        /// </summary>
        public virtual bool SetCurrentUser(string username, string password)
        {
            return this.ExecuteWebServiceCall<bool>(() => (this.DownloadsService.SetUser(username, password)));
        }

        /// <summary>
        /// Tries the admin-user SSO client, which opens the default browser, first. Any exception
        /// from it, whatever its cause, falls back to the regular-user client, which starts the
        /// separate browser process through Login.BrowserLauncher.
        /// </summary>
        public virtual AccessToken GetAccessToken(string appProtocol, string appName, string productCode = null)
        {
            try
            {
                return this.ssoClientAdminUser.GetAccessToken(appProtocol, appName, productCode);
            }
            catch
            {
                return this.ssoClientRegularUser.GetAccessToken(appProtocol, appName, productCode);
            }
        }

        public void SetUserAccessToken(AccessToken accessToken)
        {
            this.ExecuteWebServiceCall(() => this.DownloadsService.SetUserAccessToken(accessToken));
        }

        public virtual void SetCurrentUser(string authorizationCode, string redirectUri, string provider)
        {
            this.ExecuteWebServiceCall(() => this.DownloadsService.SetUser(authorizationCode, redirectUri, provider));
        }

        /// <summary>
        /// Any failure after retries is swallowed, so the method returns default(bool), which is
        /// false, and an unreachable service reads as an invalid token.
        /// </summary>
        public virtual bool CheckIsRefreshTokenValid(string refreshToken)
        {
            return this.SafeExecuteWebServiceCall(() => this.DownloadsService.CheckIsRefreshTokenValid(refreshToken));
        }

        public virtual DownloadsInstallerInfo GetInstallerCollection(string installerCollectionCode)
        {
            return this.ExecuteWebServiceCall(() => (this.DownloadsService.GetAvailableProducts(installerCollectionCode)));
        }

        public virtual Release[] GetPublicDownloads(string[] productCodes)
        {
            return this.ExecuteWebServiceCall(() => (this.DownloadsService.GetPublicDownloads(productCodes)));
        }

        public virtual Release[] GetPublicDownloads(string[] productCodes, string[] fileTags)
        {
            return this.ExecuteWebServiceCall(() => (this.DownloadsService.GetPublicDownloads(productCodes, fileTags)));
        }

        public virtual Release[] GetPurchasedMSIDownloads(string[] productCodes)
        {
            return this.ExecuteWebServiceCall(() => (this.DownloadsService.GetPurchasedMSIDownloads(productCodes)));
        }

        public virtual Release[] GetPurchasedDownloads(string[] productCodes, string[] fileTags)
        {
            return this.ExecuteWebServiceCall(() => (this.DownloadsService.GetPurchasedDownloads(productCodes, fileTags)));
        }

        public virtual Release[] GetPurchasedDownloads(string[] productCodes)
        {
            return this.ExecuteWebServiceCall(() => (this.DownloadsService.GetPurchasedDownloads(productCodes)));
        }

        public virtual string GetFileLocation(DownloadOptionFile file)
        {
            return this.ExecuteWebServiceCall(() => (this.DownloadsService.GetFileLocation(file)));
        }

        public virtual string GetUnsecureFileLocation(DownloadOptionFile file)
        {
            return this.ExecuteWebServiceCall(() => (this.DownloadsService.GetUnsecureFileLocation(file)));
        }

        /// <summary>
        /// The session id is copied into a local so the delegate uses this moment's id even if it
        /// is retried. A failure is reported as a CreateLicenseFailed metric and the method returns
        /// null.
        /// </summary>
        public virtual JObject CreateLicense(DownloadOptionFile file)
        {
            Guid localSessionId = this.sessionId;
            return this.SafeExecuteWebServiceCall(() => (this.DownloadsService.CreateLicense(file, localSessionId)), file);
        }

        public virtual void LogSessionStartAsync(Guid sessionId, DownloadsInstallerInfo productInfo, Guid machineId, string machineThumbprint)
        {
            var sessionStart = new SessionStart(productInfo, machineId, machineThumbprint, string.Empty);

            // Set before queuing, so every logging call made after this one carries the new id
            // even while the session-start event is still in flight.
            this.sessionId = sessionId;
            ExecuteWebServiceCallAsync(() => this.EventsService.LogSessionStart(sessionStart, sessionId), sessionStart);
        }

        /// <summary>
        /// Blocks until the call finishes, unlike LogSessionEndAsync. A failure after retries is
        /// reported as an EventError metric instead of being thrown.
        /// </summary>
        public virtual void LogSessionEnd(string status)
        {
            var localSessionId = this.sessionId;
            var sessionEnd = new SessionEnd(status);
            this.SafeExecuteWebServiceCall(() => this.EventsService.LogSessionEnd(sessionEnd, localSessionId), sessionEnd);
        }

        public virtual void LogSessionEndAsync(string status)
        {
            var localSessionId = this.sessionId;
            var sessionEnd = new SessionEnd(status);
            this.ExecuteWebServiceCallAsync(() => this.EventsService.LogSessionEnd(sessionEnd, localSessionId), sessionEnd);
        }

        public void LogUserSelectionAsync(ProductSelection[] productSelections)
        {
            Guid localSessionId = this.sessionId;
            var userSelection = new UserSelection(productSelections);
            this.ExecuteWebServiceCallAsync(() => this.EventsService.LogUserSelection(userSelection, localSessionId), userSelection);
        }

        public void LogBlockedProductInstallationIntentionAsync(string productCode, string productName, List<string> missingPrerequisites)
        {
            Guid localSessionId = this.sessionId;
            BlockedProductInstallationIntention blockedProductInstallationIntention = new BlockedProductInstallationIntention(productCode, productName, missingPrerequisites);
            this.ExecuteWebServiceCallAsync(() => this.EventsService.LogBlockedProductInstallationIntention(blockedProductInstallationIntention, localSessionId), blockedProductInstallationIntention);
        }

        public void LogUserAuthenticationAsync(string authenticationType)
        {
            Guid localSessionId = this.sessionId;
            var userAuth = new UserAuthentication(authenticationType);
            this.ExecuteWebServiceCallAsync(() => this.EventsService.LogUserAuthentication(userAuth, localSessionId), userAuth);
        }

        /// <summary>
        /// Synchronous version: the caller waits for the retries, and a final failure becomes an
        /// EventError metric.
        /// </summary>
        public void LogUserCancelation(string stepName, int stepNumber)
        {
            Guid localSessionId = this.sessionId;
            var userCancelation = new UserCancelation(stepName, stepNumber);
            this.SafeExecuteWebServiceCall(() => this.EventsService.LogUserCancelation(userCancelation, localSessionId), userCancelation);
        }

        public void LogUserCancelationAsync(string stepName, int stepNumber)
        {
            Guid localSessionId = this.sessionId;
            var userCancelation = new UserCancelation(stepName, stepNumber);
            this.ExecuteWebServiceCallAsync(() => this.EventsService.LogUserCancelation(userCancelation, localSessionId), userCancelation);
        }

        public void LogFileDownloadStartAsync(DownloadOptionFile downloadFile)
        {
            Guid localSessionId = this.sessionId;
            var downloadStart = new DownloadStart(downloadFile);
            this.ExecuteWebServiceCallAsync(() => this.EventsService.LogDownloadStart(downloadStart, localSessionId), downloadStart);
        }

        public void LogFileDownloadEndAsync(DownloadOptionFile downloadFile, string status, int elapsedSeconds)
        {
            Guid localSessionId = this.sessionId;
            var downloadEnd = new DownloadEnd(downloadFile, status, elapsedSeconds);
            this.ExecuteWebServiceCallAsync(() => this.EventsService.LogDownloadEnd(downloadEnd, localSessionId), downloadEnd);
        }

        public void LogInstallationStartAsync(DownloadOptionFile downloadFile)
        {
            Guid localSessionId = this.sessionId;
            var installationStart = new InstallationStart(downloadFile);
            this.ExecuteWebServiceCallAsync(() => this.EventsService.LogInstallationStart(installationStart, localSessionId), installationStart);
        }

        public void LogInstallationEndAsync(DownloadOptionFile downloadFile, JObject licenseInfo, string status, int elapsedSeconds)
        {
            Guid localSessionId = this.sessionId;
            var installationEnd = new InstallationEnd(downloadFile, licenseInfo, status, elapsedSeconds);
            this.ExecuteWebServiceCallAsync(() => this.EventsService.LogInstallationEnd(installationEnd, localSessionId), installationEnd);
        }

        /// <summary>
        /// Queued on the thread pool like the Async methods, so the caller does not wait for the
        /// result.
        /// </summary>
        public void LogFinalAction(string finalActionType)
        {
            Guid localSessionId = this.sessionId;
            var finalActionEvent = new FinalAction(finalActionType);
            this.ExecuteWebServiceCallAsync(() => this.EventsService.LogFinalAction(finalActionEvent, localSessionId), finalActionEvent);
        }

        public virtual void LogStepTimingAsync(string stepName, int stepNumber, int visitNumber, double time)
        {
            Guid localSessionId = this.sessionId;
            var stepTimingEvent = new StepTiming(stepName, stepNumber, visitNumber, time);
            this.ExecuteWebServiceCallAsync(() => this.EventsService.LogStepTiming(stepTimingEvent, localSessionId), stepTimingEvent);
        }

        /// <summary>
        /// No error logger is given here, so a call that still fails after its retries is dropped
        /// without any report.
        /// </summary>
        public virtual void ReportMetricsAsync(string metricsType, IDictionary<string, object> payload)
        {
            Guid eventSessionIdCache = this.sessionId;
            this.ExecuteAsync(() => this.ExecuteWithRetry(() => this.DownloadsService.ReportMetrics(metricsType, payload, eventSessionIdCache), this.LogServiceCallRetryAsync));
        }

        public virtual void ReportMetrics(string metricsType, IDictionary<string, object> payload)
        {
            Guid eventSessionIdCache = this.sessionId;
            this.SafeExecuteWebServiceCall(() => this.DownloadsService.ReportMetrics(metricsType, payload, eventSessionIdCache));
        }

        /// <summary>
        /// Runs on the caller's thread and swallows the final failure, so reporting an error can
        /// never throw.
        /// </summary>
        public virtual void ReportError(string errorType, IDictionary<string, object> payload)
        {
            Guid eventSessionIdCache = this.sessionId;
            this.SafeExecuteWebServiceCall(() => this.ExecuteWithRetry(() => this.DownloadsService.ReportError(errorType, payload, eventSessionIdCache), this.LogServiceCallRetryAsync));
        }

        public virtual void ReportErrorAsync(string errorType, IDictionary<string, object> payload)
        {
            Guid localSessionId = this.sessionId;
            this.ExecuteAsync(() => this.ExecuteWithRetry(() => this.DownloadsService.ReportError(errorType, payload, localSessionId), this.LogServiceCallRetryAsync));
        }

        /// <summary>
        /// Both clients share the client id, endpoints and browser URL and differ only in their
        /// browser launcher. Which one is used is decided per call in GetAccessToken.
        /// </summary>
        private void InitializeSsoClient()
        {
            var config = ConfigurationLoader.Load(SsoClientConfigResourceId);

            var clientId = config.AppSettings.Settings["client_id"].Value;
            var tokenEndpoint = config.AppSettings.Settings["telerik_token_endpoint"].Value;
            var fedTokenEndpoint = config.AppSettings.Settings["fed_token_endpoint"].Value;
            var authorizationEndpoint = config.AppSettings.Settings["telerik_authorization_endpoint"].Value;
            var browserUrl = config.AppSettings.Settings["telerik_browser_auth_url"].Value;

            var successBrowser = new DefaultBrowserLauncher();
            var failedBrowser = new Login.BrowserLauncher();

            this.ssoClientAdminUser = new SsoClient(clientId, browserUrl, successBrowser)
                .SetEnvironment(authorizationEndpoint, tokenEndpoint, fedTokenEndpoint);

            this.ssoClientRegularUser = new SsoClient(clientId, browserUrl, failedBrowser)
            .SetEnvironment(authorizationEndpoint, tokenEndpoint, fedTokenEndpoint);
        }

        /// <summary>
        /// The closure writes into result, so a call that succeeds on a user-approved retry through
        /// HandleConnectivityException still returns its value. If nothing assigns it, default(T)
        /// is returned.
        /// </summary>
        private T ExecuteWebServiceCall<T>(Func<T> webServiceCall)
        {
            T result = default(T);

            this.ExecuteWebServiceCall(() =>
            {
                result = webServiceCall();
            });

            return result;
        }

        /// <summary>
        /// Any failure leaves result at default(T), for example false for bool or null for
        /// reference types.
        /// </summary>
        private T SafeExecuteWebServiceCall<T>(Func<T> webServiceCall)
        {
            T result = default(T);

            this.SafeExecuteWebServiceCall(() =>
            {
                result = webServiceCall();
            });

            return result;
        }

        private T SafeExecuteWebServiceCall<T>(Func<T> webServiceCall, DownloadOptionFile file)
        {
            T result = default(T);

            this.SafeExecuteWebServiceCall(() =>
            {
                result = webServiceCall();
            }, file);

            return result;
        }

        private void ExecuteWebServiceCall(Action webServiceCall)
        {
            // FaultException derives from CommunicationException, so the fault catches must come
            // before it. They turn service-side faults into DataAccessServerException without
            // offering a connectivity retry.
            try
            {
                this.ExecuteWithRetry(webServiceCall, this.LogServiceCallRetryAsync);
            }
            catch (FaultException<string> ex)
            {
                throw new DataAccessServerException(ServiceExceptionMessage, ex);
            }
            catch (FaultException ex)
            {
                throw new DataAccessServerException(ServiceExceptionMessage, ex);
            }
            catch (CommunicationException ex)
            {
                this.HandleConnectivityException(ex, webServiceCall);
            }
            catch (TimeoutException ex)
            {
                this.HandleConnectivityException(ex, webServiceCall);
            }
            catch (Exception ex)
            {
                // Anything else counts as connectivity only if a web exception is found among its
                // inner exceptions. Otherwise it becomes a DataAccessException.
                this.HandleException(ex, webServiceCall);
            }
        }

        private void SafeExecuteWebServiceCall(Action webServiceCall)
        {
            try
            {
                this.ExecuteWithRetry(webServiceCall, this.LogServiceCallRetryAsync);
            }
            catch
            { }
        }

        /// <summary>
        /// Used only for license creation. The failure is reported with the file's artifact
        /// payload.
        /// </summary>
        private void SafeExecuteWebServiceCall(Action webServiceCall, DownloadOptionFile file)
        {
            try
            {
                this.ExecuteWithRetry(webServiceCall, this.LogServiceCallRetryAsync);
            }
            catch (Exception ex)
            {
                this.LogCreateLicenseError(ex, file);
            }
        }

        private void SafeExecuteWebServiceCall(Action webServiceCall, ILogEvent logEvent)
        {
            try
            {
                this.ExecuteWithRetry(webServiceCall, this.LogServiceCallRetryAsync);
            }
            catch (Exception ex)
            {
                this.LogEventError(ex, logEvent);
            }
        }

        /// <summary>
        /// The whole retry loop runs on a thread-pool thread. A final failure goes to LogEventError
        /// together with the event, so exceptions never escape the worker thread.
        /// </summary>
        private void ExecuteWebServiceCallAsync(Action webServiceCall, ILogEvent logEvent)
        {
            this.ExecuteAsync(() => this.ExecuteWithRetry(webServiceCall, this.LogServiceCallRetryAsync), this.LogEventError, logEvent);
        }

        /// <summary>
        /// A retry calls ExecuteWebServiceCall again from the start, including its own
        /// ExecuteWithRetry, so every accepted retry repeats the full retry count. For example, if
        /// the user accepts twice and then declines, the count goes 1, 2 and the message reads
        /// "Retry attempts count: 2" before it is reset to 0.
        /// </summary>
        private void HandleConnectivityException(Exception e, Action webServiceCall)
        {
            if (this.ShouldRetryWebServiceCall(e))
            {
                connectivityIssuesRetryAttemptCount++;
                this.ExecuteWebServiceCall(webServiceCall);
                // Reached only when the nested call returned normally. A decline deeper down
                // throws past this line, and the count is reset at the throw instead.
                connectivityIssuesRetryAttemptCount = 0;
                return;
            }

            string message = string.Format(ConnectivityExceptionMessage, connectivityIssuesRetryAttemptCount);
            connectivityIssuesRetryAttemptCount = 0;
            throw new ConnectivityException(message, string.Empty, e);
        }

        private void HandleException(Exception e, Action webServiceCall)
        {
            var innerWebServiceException = InnerExceptionSearcher.GetInnerWebException(e);

            if (innerWebServiceException == null)
            {
                throw new DataAccessException(ServiceExceptionMessage, string.Empty, e);
            }

            this.HandleConnectivityException(e, webServiceCall);
        }

        /// <summary>
        /// With no subscribers, connectivity failures are never retried and become a
        /// ConnectivityException at once. A subscriber decides by setting ShouldRetry on the shared
        /// args, and the value read after the invocation is the one left by the last handler to
        /// run.
        /// </summary>
        private bool ShouldRetryWebServiceCall(Exception e)
        {
            if (this.WebExceptionOccurred == null)
            {
                return false;
            }

            ErrorEventArgs args = new ErrorEventArgs(new ConnectivityException(ServiceExceptionMessage, string.Empty, e));
            this.WebExceptionOccurred(this, args);

            return args.ShouldRetry;
        }

        private void ExecuteAsync(Action action)
        {
            this.ExecuteAsync(action, (e, l) => { }, null);
        }

        /// <summary>
        /// The catch matters because an exception left unhandled on a thread-pool thread terminates
        /// the process. The parameterless overload passes a no-op logger and a null event.
        /// </summary>
        private void ExecuteAsync(Action action, Action<Exception, ILogEvent> errorLogger, ILogEvent logEvent)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    errorLogger(ex, logEvent);
                }
            });
        }

        /// <summary>
        /// Uses the retry count from installer configuration once it has been initialized, and 6
        /// before that. LogServiceCallRetryAsync is the handler passed to RetryHandler along with
        /// the call.
        /// </summary>
        private void ExecuteWithRetry(Action webServiceCall, Action<int, Exception> errorHandler)
        {
            if (ConfigurationInfoService.Instance.IsInstallersInfoInitialized)
            {
                RetryHandler.Execute(webServiceCall, errorHandler, ConfigurationInfoService.Instance.InstallersInfo.RetryCount);
                return;
            }

            RetryHandler.Execute(webServiceCall, errorHandler, 6);
        }

        /// <summary>
        /// Wrapped in try/catch because building the payload can also fail. Reporting a failure
        /// must not throw back into the path that is already handling an error.
        /// </summary>
        private void LogCreateLicenseError(Exception e, DownloadOptionFile file)
        {
            try
            {
                IDictionary<string, object> eventPayload = PayloadFactory.GetFileArtifactPayload(file);
                eventPayload.Add("Exception", MetricsHelper.GetInnerMostExceptionMessage(e));

                this.ReportMetrics("CreateLicenseFailed", eventPayload);
            }
            catch
            { }
        }

        /// <summary>
        /// Sends the event's log type and the innermost exception message as an EventError metric
        /// through the synchronous ReportMetrics.
        /// </summary>
        private void LogEventError(Exception e, ILogEvent logEvent)
        {
            try
            {
                Dictionary<string, object> payload = new Dictionary<string, object>
                {
                    {"EventType", logEvent.GetLogType()},
                    {"Exception", MetricsHelper.GetInnerMostExceptionMessage(e)}
                };

                this.ReportMetrics("EventError", payload);
            }
            catch
            { }
        }

        /// <summary>
        /// Reports a retry through ReportMetricsAsync, so the retry loop that raised it is not held
        /// up by the report.
        /// </summary>
        private void LogServiceCallRetryAsync(int retryCount, Exception e)
        {
            IDictionary<string, object> eventPayload = PayloadFactory.GetServiceCallRetryPayload(retryCount, e);
            this.ReportMetricsAsync("ServiceCallRetry", eventPayload);
        }

        private void LogUrlNullOrEmptyAsync()
        {
            IDictionary<string, object> eventPayload = PayloadFactory.GetMethodUsagePayload();
            this.ReportMetricsAsync("EndpointUrlNullOrEmpty", eventPayload);
        }
    }
}
