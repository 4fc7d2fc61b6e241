/*
 * Routes every call to the product version web service through one shared object that also holds
 * the session state, SessionGuid and InstallerCollectionId, which StartApplicationSession sets and
 * later calls send. Each public operation hands a lambda to GetExecuteWebServiceCallResult or
 * TryExecuteWebServiceCall. These run it through RetryExecuteWebServiceCall for up to three
 * immediate attempts. Remaining failures become ProductVersionServiceException, or
 * ProductVersionServiceConnectivityException for network errors. For calls marked critical, a
 * network failure first raises WebExceptionOccurred, and a subscriber that asks for a retry
 * restarts the whole attempt sequence.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using Telerik.CommonInstaller.ProductVersionService.Helpers;
using Telerik.WebSite.Data;
using Telerik.WebSite.Data.CustomDataObjects;
using Telerik.WebSite.DataContracts;
using Telerik.WebSite.DataContracts.InstallerCollection;
using Telerik.WebSite.DataContracts.Subscription;

namespace Telerik.CommonInstaller.ProductVersionService
{
    public class ProductVersionServiceWrapper
    {
        private const string InstallationConfigurationTypeKey = "InstallationConfigurationType";
        /// <summary>
        /// The {0} placeholder receives how many handler-approved retries were made before giving
        /// up, taken from connectivityIssuesRetryAttemptCount.
        /// </summary>
        private static readonly string ConnectivityExceptionMessage = "Failed to connect to ProductVersionService. Retry attempts count: {0}";
        private static readonly string ServiceExceptionMessage = "Failed to retrieve data from ProductVersionService.";
        private static readonly string ApplicationVersion = typeof(ProductVersionServiceWrapper).Assembly.GetName().Version.ToString();
        /// <summary>
        /// Static, so one count is shared by all wrapper instances. HandleConnectivityException
        /// adds one per approved retry and resets it to zero when the sequence ends, on success or
        /// failure.
        /// </summary>
        private static int connectivityIssuesRetryAttemptCount = 0;
        private const int DefaultRetryCount = 3;

        private static ProductVersionServiceWrapper instance;

        private ProductVersionServiceClient productVersionService;
        private bool canAccessAmazon;
        private bool canAccessAmazonInitialized;

        private ProductVersionServiceWrapper()
        {
        }

        public event EventHandler<ErrorEventArgs> WebExceptionOccurred;

        /// <summary>
        /// Creates the single shared wrapper on first read. The internal setter lets code in the
        /// same assembly replace it.
        /// </summary>
        public static ProductVersionServiceWrapper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = CreateProductVersionService();
                }

                return instance;
            }

            internal set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Guid.Empty until StartApplicationSession runs; every service call sends this value, so
        /// calls made earlier send Guid.Empty and an InstallerCollectionId of 0.
        /// </summary>
        public Guid SessionGuid { get; private set; }

        public int InstallerCollectionId { get; private set; }

        /// <summary>
        /// Re-read from app settings on every access and parsed by exact, case-sensitive enum name,
        /// so a missing or unmatched value makes Enum.Parse throw. When read inside a service
        /// lambda, that exception is tried three times by RetryExecuteWebServiceCall and then
        /// wrapped as ProductVersionServiceException by the general catch.
        /// </summary>
        public InstallationConfigurationTypes InstallationConfigurationType
        {
            get
            {
                string val = ConfigurationManager.AppSettings[InstallationConfigurationTypeKey];
                InstallationConfigurationTypes configType = (InstallationConfigurationTypes)Enum.Parse(typeof(InstallationConfigurationTypes), val);
                return configType;
            }
        }

        /// <summary>
        /// Cached per wrapper. The flag is set before probing, so if the probe throws, later reads
        /// return false. A new helper is built here, so only this cache matters, and the first read
        /// can block for the helper's 30-second timeout.
        /// </summary>
        public bool CanAccessAmazon
        {
            get
            {
                if (!this.canAccessAmazonInitialized)
                {
                    this.canAccessAmazonInitialized = true;
                    this.canAccessAmazon = new AmazonConnectionTestHelper().CanAccessAmazon;
                }
                return this.canAccessAmazon;
            }
        }

        /// <summary>
        /// Built on first use by ProductVersionServiceBuilder and reused afterwards; virtual and
        /// settable, so a subclass or the setter can supply another client.
        /// </summary>
        protected virtual ProductVersionServiceClient ProductVersionService
        {
            get
            {
                if (productVersionService == null)
                {
                    productVersionService = CreateProductVersionServiceClient();
                }

                return productVersionService;
            }
            set
            {
                productVersionService = value;
            }
        }

        /// <summary>
        /// The new SessionGuid is assigned before the call because the lambda reads it when
        /// invoked. It stays assigned even if the call throws, and in that case
        /// InstallerCollectionId keeps its previous value.
        /// </summary>
        public void StartApplicationSession(string collectionCode, Guid machineGuid)
        {
            this.SessionGuid = Guid.NewGuid();

            this.InstallerCollectionId = this.GetExecuteWebServiceCallResult(() =>
                this.ProductVersionService.LogSessionStart(machineGuid, this.SessionGuid, this.InstallationConfigurationType, collectionCode));
        }

        public void EndApplicationSession(InstallerEndReasonType endReason)
        {
            // Non-critical: a network failure skips WebExceptionOccurred and throws
            // ProductVersionServiceConnectivityException at once. isCritical never suppresses
            // exceptions; it only decides whether the handler is consulted.
            this.TryExecuteWebServiceCall(() =>
                this.ProductVersionService.LogSessionEnd(this.SessionGuid, endReason),
                isCritical: false);
        }

        public virtual UserCredential GetUserCredential(UserCredential userCredential)
        {
            UserCredential result = this.GetExecuteWebServiceCallResult(() => 
                    this.ProductVersionService.Authenticate(userCredential, this.SessionGuid));

            // A successful result is marked remembered and its Password cleared before return; a
            // null result passes through unchanged.
            if (result != null)
            {
                result.IsRemembered = true;
                result.Password = string.Empty;
            }

            return result;
        }

        public virtual UserRegistrationResult RegisterNewUser(string firstName, string lastName, string email, string country, string company)
        {
            return this.GetExecuteWebServiceCallResult(() =>
                            this.ProductVersionService.RegisterNewUser(firstName, lastName, email, country, company, this.SessionGuid));
        }

        public virtual UserRegistrationResult RegisterNewUserWithPhone(string firstName, string lastName, string email, string country, string company, string phone)
        {
            return this.GetExecuteWebServiceCallResult(() =>
                            this.ProductVersionService.RegisterNewUserWithPhone(firstName, lastName, email, country, company, phone, this.SessionGuid));
        }

        public virtual UserRegistrationResult RegisterNewUserWithPhoneAndState(string firstName, string lastName, string email, string country, string state, string company, string phone)
        {
            return this.GetExecuteWebServiceCallResult(() =>
                            this.ProductVersionService.RegisterNewUserWithPhoneAndState(firstName, lastName, email, country, state, company, phone, this.SessionGuid));
        }

        public virtual InstallerDownloadInfo[] GetInstallerReleases(string version, string productCode, UserCredential user, Configuration configuration, bool canAccessAmazon)
        {
            // Sends the canAccessAmazon argument rather than the CanAccessAmazon property, so the
            // caller decides the value.
            return this.GetExecuteWebServiceCallResult(() =>
                           this.ProductVersionService.GetInstallerReleasesByProductVersion(productCode, canAccessAmazon, user, ApplicationVersion, configuration, version, this.SessionGuid));
        }

        public virtual ProductVersionWithLicense[] GetVersions(UserCredential user)
        {
            return this.GetExecuteWebServiceCallResult(() =>
                            this.ProductVersionService.GetVersions(user, this.SessionGuid));
        }

        public virtual SubscriptionRemainder[] GetSubscriptionRemaindersFromInstaller(UserCredential user, TimeSpan passOffset, TimeSpan futureOffset) { 
            return this.GetExecuteWebServiceCallResult(() =>
                            this.ProductVersionService.GetSubscriptionRemaindersFromInstaller(user, passOffset, futureOffset, this.SessionGuid));
        }

        public int LogFileDownloadStart(int productFileId, int clientId, bool canAccessAmazon)
        {
            return this.GetExecuteWebServiceCallResult(() =>
                            this.ProductVersionService.LogFileDownloadStartFromInstaller(productFileId, clientId, canAccessAmazon, this.SessionGuid),
                           isCritical: false);
        }

        public void LogFileDownloadEnd(int downloadId, int productFileId, int clientId, bool canAccessAmazon)
        {
            this.TryExecuteWebServiceCall(() =>
                            this.ProductVersionService.LogFileDownloadEndFromInstallerV2(downloadId, productFileId, clientId, canAccessAmazon, this.SessionGuid),
                           isCritical: false);
        }

        public virtual void CreateLicense(int productFileId, int clientId, FileType fileType, LicenseType licenseType)
        {
            // Always sends Configuration.Trial as the configuration, together with the
            // InstallerCollectionId set by StartApplicationSession.
            this.TryExecuteWebServiceCall(() =>
                            this.ProductVersionService.CreateLicenseFromInstaller(productFileId, clientId, fileType, Configuration.Trial, this.InstallerCollectionId, this.SessionGuid, licenseType),
                           isCritical: false);
        }        

        public virtual ControlPanelReleaseInfo GetControlPanel(UserCredential userCredential, bool canAccessAmazon)
        {
            return this.GetExecuteWebServiceCallResult(() =>
                           this.ProductVersionService.GetControlPanelLatestRelease(canAccessAmazon, userCredential, ApplicationVersion, this.SessionGuid));
        }

        public virtual InstallerCollectionProxy GetInstallerCollection(string installerCollectionCode)
        {
            return this.GetExecuteWebServiceCallResult(() => this.ProductVersionService.GetProductsByInstallerCollection(installerCollectionCode, this.SessionGuid, ApplicationVersion)); 
        }

        public int LogInstallationStart(UserCredential userCredential, int fileId, InstallationAction installationAction, LicenseType licenseType)
        {
            return this.GetExecuteWebServiceCallResult(() => this.ProductVersionService.LogInstallationStart(userCredential, fileId, this.InstallerCollectionId, installationAction, this.InstallationConfigurationType, licenseType, this.SessionGuid),
                isCritical: false);
        }

        public void LogInstallationEnd(int installationId)
        {
            // Critical, unlike LogInstallationStart, so a network failure here raises
            // WebExceptionOccurred and can be retried.
            this.TryExecuteWebServiceCall(() => 
                                this.ProductVersionService.LogInstallationEnd(this.SessionGuid, installationId),
                isCritical: true);
        }

        public virtual void VerifySelectedProductsAccess(PairOfProductCodeWithClientCollectionProductSelectionType[] productInfos)
        {
            this.TryExecuteWebServiceCall(() =>
                            this.ProductVersionService.VerifySelectedProductsAccess(this.InstallerCollectionId, productInfos, this.SessionGuid),
                           isCritical: false);
        }

        public virtual bool CheckIsClientPending(string email)
        {
            return this.GetExecuteWebServiceCallResult(() => this.ProductVersionService.IsClientPending(email, this.SessionGuid));
        }

        public UserRegistrationResult LinkPendingClientWithNonExistingClient(string pendingEmail, string firstName, string lastName, string newEmail, string company, string country)
        {
            return this.GetExecuteWebServiceCallResult(() => this.ProductVersionService.LinkClientWithNonExistingClient(pendingEmail, firstName, lastName, newEmail, country, company, ClientStatus.Not_Existing, this.SessionGuid));
        }

        public void LinkPendingClientWithExistingClient(string pendingEmail, string existingEmail, string existingPassword)
        {
            this.TryExecuteWebServiceCall(() => 
                this.ProductVersionService.LinkClientWithExistingClient(pendingEmail, existingEmail, existingPassword, ClientStatus.Active, this.SessionGuid), 
                isCritical: true);
        }

        public ClientStatus GetClientStatus(string pendingEmail, string newEmail)
        {
            return this.GetExecuteWebServiceCallResult(() => this.ProductVersionService.GetClientStatus(pendingEmail, newEmail, this.SessionGuid));
        }

        public void ResendRegistrationEmail(string email)
        {
            this.TryExecuteWebServiceCall(() => this.ProductVersionService.ResendRegistrationEmail(email, this.SessionGuid), isCritical: true);
        }

        public ControlPanelReleaseInfo GetControlPanelLatestRelease(UserCredential user, string applicationVersion)
        {
            // Sends the cached CanAccessAmazon property, so the first such call may wait for the
            // connection probe.
            return this.GetExecuteWebServiceCallResult(() =>
                            this.ProductVersionService.GetControlPanelLatestRelease(this.CanAccessAmazon, user, applicationVersion, this.SessionGuid));
        }

        public virtual void AuthenticatePendingUser(UserCredential user)
        {
            this.TryExecuteWebServiceCall(() =>
                this.ProductVersionService.AuthenticatePendingUser(user, this.SessionGuid),
                isCritical: true);
        }

        private static ProductVersionServiceClient CreateProductVersionServiceClient()
        {
            return ProductVersionServiceBuilder.CreateProductVersionServiceClient();
        }

        private static ProductVersionServiceWrapper CreateProductVersionService()
        {
            ProductVersionServiceWrapper productVersionServiceWrapper = new ProductVersionServiceWrapper();
            return productVersionServiceWrapper;
        }

        private T GetExecuteWebServiceCallResult<T>(Func<T> webServiceCall, bool isCritical = true)
        {
            T result = default(T);
            // result is captured by the closure, so whichever invocation succeeds assigns it,
            // including one made during a handler-approved retry of the same action. Every failure
            // path throws, so default(T) comes back only if the service itself returned it.
            this.TryExecuteWebServiceCall(() => { result = webServiceCall.Invoke(); }, isCritical);

            return result;
        }

        private void TryExecuteWebServiceCall(Action webServiceCall, bool isCritical = true)
        {
            try
            {
                // Catch order matters. FaultException<string> derives from FaultException, which
                // derives from CommunicationException, so reordering would send server faults down
                // the network path. A string fault detail becomes the message, with no inner
                // exception.
                RetryExecuteWebServiceCall(webServiceCall);
            }
            catch (FaultException<string> ex)
            {
                throw new ProductVersionServiceException(ex.Detail);
            }
            catch (FaultException ex)
            {
                throw new ProductVersionServiceException(ServiceExceptionMessage, ex);
            }
            catch (System.Net.WebException ex)
            {
                // WebException, CommunicationException and TimeoutException all count as network
                // problems and share one handler.
                HandleConnectivityException(ex, isCritical, webServiceCall);
            }
            catch (CommunicationException ex)
            {
                HandleConnectivityException(ex, isCritical, webServiceCall);
            }
            catch (TimeoutException ex)
            {
                HandleConnectivityException(ex, isCritical, webServiceCall);
            }
            
            catch (Exception ex)
            {
                // Anything else is wrapped with the generic message, for example a parse error
                // raised inside the lambda.
                throw new ProductVersionServiceException(ServiceExceptionMessage, ex);
            }
        }

        /// <summary>
        /// Tries the call up to DefaultRetryCount (3) times with no delay, and stops at the first
        /// success, or at a server fault or timeout, since the server may already have acted.
        /// </summary>
        private void RetryExecuteWebServiceCall(Action webServiceCall)
        {
            int retryRemains = DefaultRetryCount;
            bool success = false;
            Exception savedException = null;

            // Example: two WebExceptions then a success make three invocations and return
            // normally, while three WebExceptions rethrow the third.
            while (retryRemains > 0 && !success)
            {
                retryRemains--;
                try
                {
                    webServiceCall();
                    success = true;
                } 
                catch (Exception ex)
                {
                    savedException = ex;
                    if (ex is FaultException || ex is TimeoutException)
                    {
                        break;
                    }
                }
            }

            if (!success)
            {
                // Rethrows the last exception caught so that TryExecuteWebServiceCall can classify
                // it by type.
                throw savedException;
            }
        }

        private void HandleConnectivityException(Exception ex, bool isCritical, Action webServiceCall)
        {
            // Only critical calls whose subscriber sets ShouldRetry are retried; every other case
            // ends in ProductVersionServiceConnectivityException.
            if (isCritical && this.ShouldRetryWebServiceCall(ex))
            {
                connectivityIssuesRetryAttemptCount++;
                // Restarts the full three-attempt sequence and adds one stack level per approval.
                // Example: the handler approves twice, then declines. After nine invocations the
                // message reports 2, the count is reset, and the exception unwinds through both
                // levels.
                this.TryExecuteWebServiceCall(webServiceCall);
                // Reached only when the retry succeeded, because a failed retry throws past this
                // line after the inner call has already reset the count.
                connectivityIssuesRetryAttemptCount = 0;
            }
            else
            {
                string message = string.Format(ConnectivityExceptionMessage, connectivityIssuesRetryAttemptCount);
                connectivityIssuesRetryAttemptCount = 0;
                throw new ProductVersionServiceConnectivityException(message, ex);
            }            
        }

        private bool ShouldRetryWebServiceCall(Exception exception)
        {
            if (this.WebExceptionOccurred == null)
            {
                // With no subscribers, nothing can ask for a retry.
                return false; 
            }

            ErrorEventArgs errorEventArgs = new ErrorEventArgs(exception);
            // Subscribers run synchronously on the calling thread and share one args object, so
            // ShouldRetry is read as it stands after all of them have run.
            this.WebExceptionOccurred(this, errorEventArgs);
            return errorEventArgs.ShouldRetry;
        }

    }
}
