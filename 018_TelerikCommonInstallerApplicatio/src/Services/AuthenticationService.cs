/*
 * Manages the signed-in user's access token for the installer: it restores a remembered token,
 * obtains a new one through the runtime service client, registers new users and signs out. A
 * singleton built with default collaborators holds the current token. Login and LoadLoginData both
 * go through LoadValidAccessToken, which reads the persisted token and discards it unless its
 * refresh token still checks as valid. The user email is cached after a lazy read from the
 * persister, and every assignment to it raises UserEmailChanged. Calls for metrics and error
 * reporting are wrapped so that their failures are ignored.
 */
namespace Telerik.CommonInstaller.Application.Services
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using Microsoft.Practices.Unity;
    using Telerik.CommonInstaller.Application.CredentialsRepository;
    using Telerik.CommonInstaller.Application.Helpers;
    using Telerik.CommonInstaller.DataAccess;
    using Telerik.CommonInstaller.DataAccess.Helpers;
    using Telerik.REST.Client.Models;

    public class AuthenticationService
    {
        private static AuthenticationService instance;
        private readonly IAuthenticationDataPersister authenticationDataPersister;
        private readonly IRuntimeServiceClient runtimeServiceClient;
        private readonly ICurrentProcessWindow currentProcessWindow;
        private readonly ISessionService sessionService;
        /// <summary>
        /// userId is filled lazily from CurrentAccessToken by UserId. userEmail caches the
        /// persisted email until a login or a sign-out overwrites it.
        /// </summary>
        private string userId;
        private string userEmail;

        /// <summary>
        /// Used by Instance. The four-argument constructor lets a derived class supply its own
        /// persister, window and session services.
        /// </summary>
        protected AuthenticationService(IRuntimeServiceClient runtimeServiceClient)
            : this(runtimeServiceClient, new AuthenticationDataPersister(), new CurrentProcessWindow(), SessionService.Instance)
        {
        }

        protected AuthenticationService(
            IRuntimeServiceClient runtimeServiceClient,
            IAuthenticationDataPersister authenticationDataPersister,
            ICurrentProcessWindow currentProcessWindow,
            ISessionService sessionService)
        {
            this.runtimeServiceClient = runtimeServiceClient;
            this.authenticationDataPersister = authenticationDataPersister;
            this.currentProcessWindow = currentProcessWindow;
            this.sessionService = sessionService;
        }

        public event EventHandler UserEmailChanged;

        public static AuthenticationService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AuthenticationService(RuntimeServiceClient.Instance);
                }

                return instance;
            }
        }

        public string UserEmail
        {
            get
            {
                // Only null triggers a read. An empty string is kept as it is, so after SignOut
                // stores an empty email the persister is not consulted again.
                if (this.userEmail == null)
                {
                    this.userEmail = this.authenticationDataPersister.ReadUserEmail();
                }

                return this.userEmail;
            }

            // Raises UserEmailChanged on every assignment, even when the value is unchanged.
            private set
            {
                this.userEmail = value;
                this.RaiseUserEmailChanged();
            }
        }

        public string UserId
        {
            get
            {
                // Retried on each read while empty, so the first read after a token with a user Id
                // is set picks that Id up. Once filled, the cached Id is not recomputed when the
                // token changes.
                if (string.IsNullOrEmpty(this.userId))
                {
                    this.TryInitializeUserId();
                }

                return this.userId;
            }
        }

        public AccessToken CurrentAccessToken { get; set; }

        public bool UserCredentialsValid
        {
            // True whenever any token is held; expiry is not checked here.
            get { return this.CurrentAccessToken != null; }
        }

        /// <summary>
        /// Starts a session and tries the remembered token first. With useRemembered true and a
        /// stored token whose refresh token is still valid, it returns Success without requesting a
        /// new token. Otherwise it requests a fresh token, applies it, shows the process window,
        /// and persists the token only when rememberCredentials is set. Any exception while
        /// obtaining the token is reported under "WebLoginError" and yields Failed.
        /// </summary>
        public virtual AuthenticationResult Login(string user, string password, bool rememberCredentials, bool useRemembered = true)
        {
            this.sessionService.StartSession(ConfigurationManager.AppSettings["CurrentCollection"]);
            // Assigned even when useRemembered is false. If the fresh request below then throws,
            // this loaded token remains current.
            this.CurrentAccessToken = this.LoadValidAccessToken();

            if (useRemembered && this.CurrentAccessToken != null)
            {
                // The remembered path sets the token on DownloadsService; the fresh path below
                // sets it on the client itself.
                this.runtimeServiceClient.DownloadsService.SetUserAccessToken(this.CurrentAccessToken);
                this.UserEmail = this.CurrentAccessToken.UserInfo.Email;
                return AuthenticationResult.Success;
            }

            try
            {
                var desktopAppUrl = ConfigurationManager.AppSettings["ApplicationProtocol"];
                var applicationName = ConfigurationManager.AppSettings["ApplicationName"];
                var productCode = this.GetProductCode();
                // The product code is null unless an IProductCodeService is registered in the
                // container.
                this.CurrentAccessToken = this.runtimeServiceClient.GetAccessToken(desktopAppUrl, applicationName, productCode);

                this.runtimeServiceClient.SetUserAccessToken(this.CurrentAccessToken);
                this.UserEmail = this.CurrentAccessToken.UserInfo.Email;
                this.currentProcessWindow.ShowWindow();
            }
            catch (Exception ex)
            {
                this.ReportHandledError(ex, "WebLoginError");
                return AuthenticationResult.Failed;
            }

            // Reached only after a successful fresh login; a remembered token returned earlier is
            // not saved again.
            if (rememberCredentials)
            {
                this.authenticationDataPersister.SaveLoginDataNew(this.CurrentAccessToken);
            }

            return AuthenticationResult.Success;
        }

        /// <summary>
        /// Requires CurrentAccessToken to be non-null. A null UserInfo gives an empty email. The
        /// signed-out user's email stays in UserEmail, while the token is dropped both from memory
        /// and from storage.
        /// </summary>
        public void SignOut()
        {
            this.UserEmail = this.CurrentAccessToken.UserInfo == null ? string.Empty : this.CurrentAccessToken.UserInfo.Email;
            this.CurrentAccessToken = null;
            this.authenticationDataPersister.ClearLoginDataNew();
        }

        /// <summary>
        /// Sends a method-usage metric and then signs up. On Success, the token is read back from
        /// DownloadsService, made current and persisted, whatever the user chose about remembering
        /// it. UserEmail is not updated here. Conflict maps to a duplicate-email message, and any
        /// other status gives a generic failure.
        /// </summary>
        public OperationResult RegisterNewUser(string firstName, string lastName, string company, int countryId, string email, string phone, string activationEmailTemplate, string password)
        {
            var signupMetricsData = PayloadFactory.GetMethodUsagePayload();
            this.SafeSendMethodUsageMetrics(signupMetricsData);

            UserInfo userInfo = new UserInfo
            {
                Email = email,
                Password = password,
                FirstName = firstName,
                LastName = lastName,
                Company = company,
                Country = countryId,
                Phone = phone,
                ActivationEmailTemplateName = activationEmailTemplate
            };

            var status = this.runtimeServiceClient.SignUp(userInfo);

            if (status == SignupStatus.Success)
            {
                var accessToken = this.runtimeServiceClient.DownloadsService.GetUserAccessToken();
                this.CurrentAccessToken = accessToken;
                this.authenticationDataPersister.SaveLoginDataNew(accessToken);
                return new OperationResult(string.Empty, true);
            }

            if (status == SignupStatus.Conflict)
            {
                return new OperationResult("A user with the specified email already exists", false);
            }

            return new OperationResult("An error occurred while signing up", false);
        }

        /// <summary>
        /// Replaces CurrentAccessToken with the persisted token, or with null when none is valid.
        /// Without a valid token it still returns the stored email paired with false; with one, it
        /// returns the token's email paired with true.
        /// </summary>
        public LoginCredential LoadLoginData()
        {
            var accessToken = this.LoadValidAccessToken();
            this.CurrentAccessToken = accessToken;
            if (accessToken == null)
            {
                return new LoginCredential(this.authenticationDataPersister.ReadUserEmail(), false);
            }

            return new LoginCredential(accessToken.UserInfo.Email, true);
        }

        protected virtual void RaiseUserEmailChanged()
        {
            if (this.UserEmailChanged != null)
            {
                this.UserEmailChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A missing token or missing UserInfo returns null and leaves storage as it is. A missing
        /// or rejected refresh token also clears the stored data, so the next call finds nothing.
        /// Each call that finds a stored refresh token checks it through the client.
        /// </summary>
        private AccessToken LoadValidAccessToken()
        {
            var accessToken = this.authenticationDataPersister.ReadLoginDataNew();
            if (accessToken == null || accessToken.UserInfo == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(accessToken.RefreshToken) || !this.runtimeServiceClient.CheckIsRefreshTokenValid(accessToken.RefreshToken))
            {
                this.authenticationDataPersister.ClearLoginDataNew();
                return null;
            }

            return accessToken;
        }

        private void TryInitializeUserId()
        {
            var userInfo = this.CurrentAccessToken == null ? null : this.CurrentAccessToken.UserInfo;
            this.userId = userInfo == null ? null : userInfo.Id;
        }

        /// <summary>
        /// Errors thrown while starting the report are swallowed, so sign-up continues.
        /// </summary>
        private void SafeSendMethodUsageMetrics(IDictionary<string, object> methodUsagePayload)
        {
            try
            {
                this.runtimeServiceClient.ReportMetricsAsync("MethodUsage", methodUsagePayload);
            }
            catch
            {
                // Sending metrics is optional.
            }
        }

        /// <summary>
        /// Resolved from the global container on every call.
        /// </summary>
        private string GetProductCode()
        {
            if (DependenciesContainer.Instance.IsRegistered<IProductCodeService>())
            {
                return DependenciesContainer.Instance.Resolve<IProductCodeService>().SingleSelectionProductCode;
            }

            return null;
        }

        /// <summary>
        /// Creates a new reporter for each error. Any failure while creating it or starting the
        /// report is ignored, so Login can still return Failed.
        /// </summary>
        private void ReportHandledError(Exception ex, string errorCategory)
        {
            try
            {
                var reporter = new HandledErrorMetricsReporter();
                reporter.ReportAsync(ex, errorCategory);
            }
            catch
            {
                // Do nothing.
            }
        }
    }
}
