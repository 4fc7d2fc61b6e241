/*
 * Drives a login-only authentication page. It fills the login form from remembered credentials,
 * and the Next command validates the form and then runs the login on a background delegate. The
 * result is marshalled back through MainDispatcher, where it switches the title, message,
 * login-button visibility, IsAuthorized and Username between the authorized and unauthorized
 * texts. While a login runs or a navigation is pending, SetBusyState and SetNavigationPending keep
 * both navigation commands disabled. Derived pages can replace the form, the source of remembered
 * credentials and remember-me support through the virtual members.
 */
using System;
using System.Windows.Threading;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Navigation;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels
{
    public abstract class LoginOnlyAuthenticationPageViewModelBase : ForwardBackwardNavigationPageViewModel
    {
        private const string LoginTitleMessageAuthorized = "Login Successful";
        private const string LoginTitleMessageUnauthorized = "Log in to Telerik";
        private const string LoginMessageeAuthorized = "You are now authorized and ready to proceed with the installation by clicking the install button below.";
        private const string LoginMessageeUnauthorized = "Almost there! Log in with your Telerik account to begin installation and activate free support.";
        /// <summary>
        /// Written into the password field when a remembered credential keeps its hash.
        /// TryLoadRememberedCredentials also sets AreCredentialsRemembered, and PerformLogin passes
        /// that on to Login as useRemembered.
        /// </summary>
        private const string FakePassword = "**********";

        private readonly LoginFormViewModel loginFormViewModel;
        private string username;

        /// <summary>
        /// Set by SetNavigationPending. While it is true, neither Next nor Back can execute.
        /// </summary>
        private bool navigationPending;

        private bool loginButtonVisible;

        private string loginTitleMessage;
        private string loginMessage;

        /// <summary>
        /// Remembered login data loaded during construction. It is null when
        /// GetRememberedCredential returns nothing.
        /// </summary>
        private LoginCredential credential;

        /// <summary>
        /// The previous step is Option and the next step is Install. The form must exist before
        /// TryLoadRememberedCredentials writes into it. Both are virtual calls made from this base
        /// constructor, so overrides run before a derived constructor's body and cannot rely on
        /// fields that body sets.
        /// </summary>
        public LoginOnlyAuthenticationPageViewModelBase(Dispatcher mainDispatcher)
            : base(new NavigationEventArgs(NavigationAction.Option), new Navigation.NavigationEventArgs(NavigationAction.Install))
        {
            MainDispatcher = mainDispatcher;

            this.loginFormViewModel = this.CreateLoginFormViewModel();
            this.LoginButtonVisible = true;
            this.IsAuthorized = false;
            this.LoginTitleMessage = LoginTitleMessageUnauthorized;
            this.LoginMessage = LoginMessageeUnauthorized;

            this.TryLoadRememberedCredentials();
        }

        public LoginFormViewModel LoginForm
        {
            get
            {
                return this.loginFormViewModel;
            }
        }

        /// <summary>
        /// True only when a credential was loaded and its email is non-empty. A credential with an
        /// empty email counts as not loaded.
        /// </summary>
        public bool AreCredentialsLoaded
        {
            get
            {
                return this.credential != null && !String.IsNullOrEmpty(this.credential.Email);
            }
        }

        /// <summary>
        /// An override returning false makes a remembered hash be ignored, so only the email is
        /// filled in.
        /// </summary>
        public virtual bool SupportsRememberMe
        {
            get
            {
                return true;
            }
        }

        public bool LoginButtonVisible
        {
            get
            {
                return this.loginButtonVisible;
            }
            set
            {
                if (this.loginButtonVisible != value)
                {
                    this.loginButtonVisible = value;
                    this.RaisePropertyChanged(nameof(this.LoginButtonVisible));
                }
            }
        }

        public string LoginTitleMessage
        {
            get
            {
                return this.loginTitleMessage;
            }
            set
            {
                if (this.loginTitleMessage != value)
                {
                    this.loginTitleMessage = value;
                    this.RaisePropertyChanged(nameof(this.LoginTitleMessage));
                }
            }
        }
        public string LoginMessage
        {
            get
            {
                return this.loginMessage;
            }
            set
            {
                if (this.loginMessage != value)
                {
                    this.loginMessage = value;
                    this.RaisePropertyChanged(nameof(this.LoginMessage));
                }
            }
        }
        public string Username
        {
            get
            {
                return this.username;
            }
            set
            {
                if (this.username != value)
                {
                    this.username = value;
                    this.RaisePropertyChanged(nameof(this.Username));
                }
            }
        }

        /// <summary>
        /// Changed only in PerformLogin's callback: true after Success, false after Failed.
        /// </summary>
        protected bool IsAuthorized { get; private set; }

        /// <summary>
        /// The flag is stored first so that UpdateCommandStates sees it when it re-evaluates both
        /// can-execute checks.
        /// </summary>
        public override void SetNavigationPending(bool navigationPending)
        {
            this.navigationPending = navigationPending;
            this.UpdateCommandStates();
        }

        /// <summary>
        /// Clears any old error and marks the page busy, then starts AuthenticationService.Login
        /// through the delegate's BeginInvoke, so the calling thread does not wait for the login to
        /// finish.
        /// </summary>
        protected virtual void PerformLogin(string email, string password, bool rememberCredentials, bool useRemembered)
        {
            this.LoginForm.Error = string.Empty;
            this.SetBusyState(true);

            Func<AuthenticationResult> loginAction = () => AuthenticationService.Instance.Login(email, password, rememberCredentials, useRemembered);

            // The callback runs on a pool thread, so every state change goes through
            // MainDispatcher.Invoke. EndInvoke inside it fetches the login result and rethrows any
            // exception that Login threw.
            AsyncCallback callback = new AsyncCallback((result) =>
            {
                this.MainDispatcher.Invoke(new Action(() =>
                {
                    AuthenticationResult authResult = loginAction.EndInvoke(result);

                    // On Failed, the error is shown, busy state is cleared, and the unauthorized
                    // texts and login button are restored so the user can try again.
                    if (authResult == AuthenticationResult.Failed)
                    {
                        this.LoginForm.Error = "Login failed. Please try again.";
                        this.SetBusyState(false);
                        this.IsAuthorized = false;
                        this.LoginButtonVisible = true;
                        this.LoginTitleMessage = LoginTitleMessageUnauthorized;
                        this.LoginMessage = LoginMessageeUnauthorized;

                        return;
                    }

                    // Any result other than Failed or Success stops here without touching busy or
                    // authorization state.
                    if (authResult != AuthenticationResult.Success)
                    {
                        return;
                    }

                    // On Success, busy state is cleared, the login button is hidden, the
                    // authorized texts are shown and the account email is read from the current
                    // access token.
                    this.SetBusyState(false);
                    this.IsAuthorized = true;
                    this.LoginButtonVisible = false;
                    this.LoginTitleMessage = LoginTitleMessageAuthorized;
                    this.LoginMessage = LoginMessageeAuthorized;
                    this.Username = GetCurrentUsername();
                }));
            });

            loginAction.BeginInvoke(callback, null);
        }

        /// <summary>
        /// By default, moves on to the next step, which is Install for this page.
        /// </summary>
        protected virtual void OnLoginSuccessful()
        {
            this.NavigateToNextStep();
        }

        /// <summary>
        /// The email is filled in whenever a credential exists. The password, RememberCredentials
        /// and AreCredentialsRemembered are set only when the hash is remembered and
        /// SupportsRememberMe is true. Example: a remembered email with IsHashRemembered false
        /// leaves the password empty and remember-me off.
        /// </summary>
        protected virtual void TryLoadRememberedCredentials()
        {
            this.credential = this.GetRememberedCredential();
            if (this.credential == null)
            {
                return;
            }

            this.LoginForm.EmailField.Value = this.credential.Email;
            if (!this.credential.IsHashRemembered)
            {
                return;
            }

            if (!this.SupportsRememberMe)
            {
                return;
            }

            this.LoginForm.RememberCredentials = true;
            this.LoginForm.PasswordField.Value = FakePassword;
            this.LoginForm.AreCredentialsRemembered = true;
        }

        protected virtual LoginCredential GetRememberedCredential()
        {
            return AuthenticationService.Instance.LoadLoginData();
        }

        protected virtual LoginFormViewModel CreateLoginFormViewModel()
        {
            return new LoginFormViewModel(true);
        }

        /// <summary>
        /// Busy is set on both the page and the form, and the commands are refreshed, so Next and
        /// Back stay disabled until the login callback clears it.
        /// </summary>
        protected void SetBusyState(bool busy)
        {
            this.Busy = busy;
            this.LoginForm.Busy = busy;
            this.UpdateCommandStates();
        }

        /// <summary>
        /// Next does not navigate directly. It starts a login through TryProceedToNextStep.
        /// </summary>
        protected override void GoToNextStep(object param)
        {
            this.TryProceedToNextStep();
        }

        protected override void NavigateBack(object param)
        {
            this.NavigateToPreviousStep();
        }

        /// <summary>
        /// Clears the login error so it does not reappear when the user comes back to this page.
        /// </summary>
        protected override void NavigateToPreviousStep()
        {
            this.LoginForm.Error = string.Empty;
            base.NavigateToPreviousStep();
        }

        protected override bool GetNavigateToNextStepCanExecuteState()
        {
            return !this.Busy && !this.navigationPending;
        }

        protected override bool GetNavigateBackCanExecuteState()
        {
            return !this.Busy && !this.navigationPending;
        }

        /// <summary>
        /// Validation errors stop the login. Otherwise the form's email, password and both remember
        /// flags go to PerformLogin.
        /// </summary>
        private void TryProceedToNextStep()
        {
            this.LoginForm.Error = string.Empty;
            this.LoginForm.ForceValidation();
            if (this.LoginForm.ContainsErrors)
            {
                return;
            }

            this.PerformLogin(this.LoginForm.EmailField.Value, this.LoginForm.PasswordField.Value, this.LoginForm.RememberCredentials, this.LoginForm.AreCredentialsRemembered);
        }

        /// <summary>
        /// Any exception while reading the token, its user info or the email is reported through
        /// HandledErrorMetricsReporter, whose ReportAsync is not awaited. An empty username is then
        /// returned.
        /// </summary>
        private string GetCurrentUsername()
        {
            try
            {
                return AuthenticationService.Instance.CurrentAccessToken.UserInfo.Email;
            }
            catch (Exception ex)
            {
                new DataAccess.Helpers.HandledErrorMetricsReporter().ReportAsync(ex, "GetCurrentUsernameError");
                return string.Empty;
            }
        }
    }
}
