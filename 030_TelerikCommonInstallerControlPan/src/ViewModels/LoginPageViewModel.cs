/*
 * Runs the login page: it validates the login form, calls the authentication service on a
 * background thread and hands each result back to the UI thread through the application
 * dispatcher. Any result other than ForgotPassword counts as a success: a metric is reported,
 * AuthenticationSucceeded is raised with the form's email and password, and a self-update check
 * runs in the background that either suggests the update or navigates to the home or products
 * page. Validation errors and a ForgotPassword result instead expand an info pane taken from a
 * repository, whose navigation requests are forwarded to this page's Navigate. The proceed command
 * is enabled only while no login is running and no navigation is pending.
 */
namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;

    using Telerik.CommonInstaller.Application.Helpers;
    using Telerik.CommonInstaller.Application.Services;
    using Telerik.CommonInstaller.ControlPanel.Helpers;
    using Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels;
    using Telerik.CommonInstaller.ControlPanel.Navigation;
    using Telerik.CommonInstaller.DataAccess;
    using Telerik.CommonInstaller.DataAccess.Helpers;
    using Telerik.CommonInstaller.InstallerUIBase.Helpers;
    using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

    public class LoginPageViewModel : InfoPanePageViewModelBase
    {
        private const string FakePassword = "**********";

        private readonly AuthenticationService authenticationService;
        private readonly SelfUpdateProvider updateHelper;
        private readonly InfoPaneViewModelRepository infoPaneViewModelRepository;

        private readonly DelegateCommand proceedCommand;

        private Visibility submitLoginVisibility;
        private bool busy;
        private bool navigationPending;

        /// <summary>
        /// Fills the form from a stored credential and calls Proceed at once, so validation and, if
        /// it passes, the asynchronous login start inside the constructor.
        /// </summary>
        public LoginPageViewModel(
            LoginCredential credential, 
            AuthenticationService authenticationService, 
            SelfUpdateProvider updateHelper)
            : this(authenticationService, updateHelper)
        {
            this.LoginForm.EmailField.Value = credential.Email;
            // The password field gets FakePassword, not a value from credential, and that is the
            // value PerformLogin later passes to Login.
            this.LoginForm.PasswordField.Value = FakePassword;
            this.LoginForm.RememberCredentials = true;
            
            this.Proceed(null);
        }

        /// <summary>
        /// Prefills only the email and starts nothing, so the user must trigger the proceed
        /// command.
        /// </summary>
        public LoginPageViewModel(
            string webInstallerRegistrationMail, 
            AuthenticationService authenticationService,
            SelfUpdateProvider updateHelper)
            : this(authenticationService, updateHelper)
        {
            this.LoginForm.EmailField.Value = webInstallerRegistrationMail;
        }

        /// <summary>
        /// Shared setup that the other two constructors chain to before they touch LoginForm, so
        /// the form, the repository and the command exist when they run.
        /// </summary>
        public LoginPageViewModel(
            AuthenticationService authenticationService,
            SelfUpdateProvider updateHelper)
        {
            this.PageName = "LoginPage";
            this.authenticationService = authenticationService;
            this.updateHelper = updateHelper;

            // The repository receives HandleNavigationRequired, so navigation requested by an info
            // pane goes through this page's Navigate.
            this.infoPaneViewModelRepository = new InfoPaneViewModelRepository(this.HandleNavigationRequired);

            this.LoginForm = new LoginFormViewModel(false);
            // Keeps an open error pane in step with the form's current errors; see
            // OnLoginFormErrorPropertyChanged.
            this.LoginForm.PropertyChanged += this.OnLoginFormErrorPropertyChanged;
            
            this.LoginForm.ShouldShowForgotPasswordOption = true;

            this.proceedCommand = new DelegateCommand(this.Proceed);
            this.LoginForm.RememberCredentials = true;
        }

        /// <summary>
        /// Raised on the UI thread from OnAuthenticationSucceeded, with the form's email and
        /// password, only when a handler is attached.
        /// </summary>
        public event EventHandler<CredentialsEventArgs> AuthenticationSucceeded;

        public ICommand ProceedCommand
        {
            get
            {
                return this.proceedCommand;
            }
        }

        public LoginFormViewModel LoginForm { get; protected set; }

        public Visibility SubmitLoginVisibility
        {
            get
            {
                return this.submitLoginVisibility;
            }

            set
            {
                if (this.submitLoginVisibility == value)
                {
                    return;
                }

                this.submitLoginVisibility = value;
                this.RaisePropertyChanged("SubmitLoginVisibility");
            }
        }

        public bool Busy
        {
            get
            {
                return this.busy;
            }

            set
            {
                if (this.busy == value)
                {
                    return;
                }

                this.busy = value;
                this.RaisePropertyChanged("Busy");
            }
        }

        /// <summary>
        /// Stores the flag and recomputes the command state, so proceed cannot run while a
        /// navigation is pending.
        /// </summary>
        public override void SetNavigationPending(bool navigationPending)
        {
            base.SetNavigationPending(navigationPending);

            this.navigationPending = navigationPending;
            this.UpdateProceedCommandState();
        }

        /// <summary>
        /// ContainsErrors is read only after ForceValidation, so the decision uses freshly
        /// validated fields; errors show the summary pane and start no login.
        /// </summary>
        protected virtual void Proceed(object obj)
        {
            this.LoginForm.ForceValidation();
            if (!this.LoginForm.ContainsErrors)
            {
                this.PerformLoginAsync();
            }
            else
            {
                this.SetValidationErrorLayout(this.LoginForm.Error);
            }
        }

        /// <summary>
        /// Expands the info pane with the error summary, keeps the email editable and shows the
        /// submit control.
        /// </summary>
        protected virtual void SetValidationErrorLayout(string errorSummary)
        {
            this.SetLayout(
                this.infoPaneViewModelRepository.GetInfoPaneViewModel<ValidationErrorInfoPaneViewModel>(errorSummary), 
                true, 
                false,
                Visibility.Visible);
        }

        protected virtual void SetForgotPasswordLayout()
        {
            this.SetLayout(
                this.infoPaneViewModelRepository.GetInfoPaneViewModel<PasswordMismatchInfoPaneViewModel>(),
                true, 
                false,
                Visibility.Visible);
        }

        /// <summary>
        /// Busy is set first, which disables the proceed command before the background work starts.
        /// The delegate's BeginInvoke runs PerformLogin on a pool thread, and the callback uses
        /// Dispatcher.Invoke so that EndInvoke, and any exception it rethrows from Login, reach
        /// OnAfterLogin on the UI thread.
        /// </summary>
        protected virtual void PerformLoginAsync()
        {
            this.SetBusyState(true);

            Func<AuthenticationResult> registerAction = () => this.PerformLogin();

            AsyncCallback callback =
                result => System.Windows.Application.Current.Dispatcher.Invoke(
                    new Action(() => this.OnAfterLogin(registerAction.EndInvoke(result))));

            registerAction.BeginInvoke(callback, null);
        }

        /// <summary>
        /// Runs on the background thread and reads the form values there; both branches return the
        /// service's result unchanged.
        /// </summary>
        protected AuthenticationResult PerformLogin()
        {
            var loginResult = this.authenticationService.Login(
                this.LoginForm.EmailField.Value,
                this.LoginForm.PasswordField.Value,
                this.LoginForm.RememberCredentials, 
                true);

            if (AuthenticationResult.ForgotPassword == loginResult)
            {
                return loginResult;
            }

            return loginResult;
        }

        /// <summary>
        /// Busy is cleared only on the ForgotPassword path. After any other result the page stays
        /// busy while metrics, the event, the update check and navigation follow.
        /// </summary>
        protected void OnAfterLogin(AuthenticationResult authenticationResult)
        {
            if (authenticationResult == AuthenticationResult.ForgotPassword)
            {
                this.SetForgotPasswordLayout();
                this.SetBusyState(false);
                return;
            }

            this.OnAuthenticationSucceeded();
            // Collapses the info pane before the update check starts.
            this.IsInfoPaneExpanded = false;

            // Uses the same BeginInvoke and Dispatcher.Invoke pattern as PerformLoginAsync, so
            // OnAfterCheckForUpdate runs on the UI thread.
            Func<bool> checkForUpdateFunction = () => this.updateHelper.CheckForUpdate();

            AsyncCallback callback =
                result =>
                    System.Windows.Application.Current.Dispatcher.Invoke(
                        new Action(
                            () =>
                            this.OnAfterCheckForUpdate(checkForUpdateFunction.EndInvoke(result))));

            checkForUpdateFunction.BeginInvoke(callback, null);
        }

        /// <summary>
        /// The metric call is not awaited here, so the event is raised without waiting for the
        /// report.
        /// </summary>
        protected void OnAuthenticationSucceeded()
        {
            var payloadType = "Login";
            var payload = PayloadFactory.GetUserAuthenticatedPayload(this.LoginForm.RememberCredentials, payloadType);
            ProductVersionServiceWrapper.Instance.ReportMetricsAsync("UserAuthenticated", payload);

            if (this.AuthenticationSucceeded != null)
            {
                var credentialEventArgs = new CredentialsEventArgs
                {
                    Email = this.LoginForm.EmailField.Value,
                    Password = this.LoginForm.PasswordField.Value
                };

                this.AuthenticationSucceeded(this, credentialEventArgs);
            }
        }

        /// <summary>
        /// When an update is offered, this method does not navigate; only a false result moves on
        /// to the home or products page.
        /// </summary>
        protected virtual void OnAfterCheckForUpdate(bool shouldOfferUpdate)
        {
            if (shouldOfferUpdate)
            {
                this.updateHelper.SuggestUpdate();
            }
            else
            {
                this.Navigate(new NavigationEventArgs(NavigationAction.HomeOrProducts));
            }
        }

        /// <summary>
        /// Refreshes the summary only while the pane is already expanded and errors remain. Once
        /// errors are cleared, the pane keeps its last content.
        /// </summary>
        private void OnLoginFormErrorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Error" && this.IsInfoPaneExpanded && this.LoginForm.ContainsErrors)
            {
                this.SetValidationErrorLayout(this.LoginForm.Error);
            }
        }

        /// <summary>
        /// Keeps the page flag and the form flag equal and recomputes whether proceed can run.
        /// </summary>
        private void SetBusyState(bool busy)
        {
            this.Busy = busy;
            this.LoginForm.Busy = busy;
            this.UpdateProceedCommandState();
        }

        private void UpdateProceedCommandState()
        {
            // For example, with Busy false and navigationPending true, CanExecute becomes false;
            // both must be false for it to be true.
            this.proceedCommand.CanExecute = !this.Busy && !this.navigationPending;
        }

        private void SetLayout(InfoPaneViewModelBase infoPaneViewModel, bool isInfoPaneExpanded, bool isEmailReadonly, Visibility submitLoginVisibility)
        {
            this.InfoPaneViewModel = infoPaneViewModel;
            this.IsInfoPaneExpanded = isInfoPaneExpanded;
            this.LoginForm.IsEmailReadonly = isEmailReadonly;
            this.SubmitLoginVisibility = submitLoginVisibility;
        }

        private void HandleNavigationRequired(object sender, NavigationEventArgs args)
        {
            this.Navigate(args);
        }
    }
}
