/*
 * Drives the sign-in page. It validates the form, runs the login off the UI thread, and on success
 * raises AuthenticationSucceeded, may write the vendor's NuGet source and credentials into the
 * user config, then checks for a self-update before navigating on. Results of both background
 * calls come back through the application dispatcher, so OnAfterLogin and OnAfterCheckForUpdate
 * run on the UI thread. Busy and navigationPending together decide whether ProceedCommand can run.
 * The NuGet checkbox state is read from and saved to the settings repository. Info pane contents
 * come from an InfoPaneViewModelRepository whose navigation requests are routed back through this
 * page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.Application.NuGet;
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Event_Payloads;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class LoginPageViewModel : InfoPanePageViewModelBase
    {
        private const string UpdateNuGetCheckboxTitle = "update Telerik NuGet package source to NuGet 3";
        private const string SetupNuGetCheckboxTitle = "set up Telerik NuGet package source";
        private const string UpdateNuGetCheckboxToolTipMessage = "Update the Telerik NuGet package source and credentials to NuGet 3 in the user NuGet.config file";
        private const string SetupNuGetCheckboxToolTipMessage = "Set up a Telerik NuGet package source and credentials in the user NuGet.config file";
        /// <summary>
        /// Put in the password field when the page is built from a stored credential, and sent to
        /// Login as the password in that case.
        /// </summary>
        private const string FakePassword = "**********";

        private readonly AuthenticationService authenticationService;
        private readonly SelfUpdateProvider updateHelper;
        private readonly InfoPaneViewModelRepository infoPaneViewModelRepository;
        private readonly DelegateCommand proceedCommand;
        private readonly INuGetConfigurationOperator nuGetConfigurationOperator;
        private readonly INuGetConfigMigrationOperator nuGetConfigMigrationOperator;
        /// <summary>
        /// Built from the same two operators in the base constructor; only its
        /// ShouldShowNuGetCheckbox is read here.
        /// </summary>
        private readonly NuGetConfiguration nuGetConfiguration;
        private readonly IRuntimeServiceClient trackingService;
        private ISettingsRepository settingsRepository;

        private Visibility submitLoginVisibility;
        private bool busy;
        /// <summary>
        /// Holds the last value passed to SetNavigationPending, so that UpdateProceedCommandState
        /// can combine it with Busy.
        /// </summary>
        private bool navigationPending;
        /// <summary>
        /// Set only by the stored-credential constructor; while true, ShouldSetUpNuGetFeed reads
        /// false and the feed setup after login is skipped.
        /// </summary>
        private bool isHashRemembered;
        /// <summary>
        /// Raw checkbox value; the public getter also masks it with isHashRemembered.
        /// </summary>
        private bool shouldSetUpNuGetFeed;
        /// <summary>
        /// Makes sure the NuGetFeedSetUpRefused metric is sent at most once per instance, however
        /// often the box is unchecked.
        /// </summary>
        private bool nuGetCheckBoxMetricReported;

        /// <summary>
        /// Raised on the UI thread after any login result other than Failed, carrying
        /// the email and password from the form.
        /// </summary>
        public event EventHandler<CredentialsEventArgs> AuthenticationSucceeded;

        public ICommand ProceedCommand
        {
            get { return this.proceedCommand; }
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

        public string NuGetCheckboxTitle
        {
            get
            {
                return this.GetNuGetCheckboxTitle();
            }
        }

        public string NuGetCheckboxTooltip
        {
            get
            {
                return this.GetNuGetCheckboxTooltip();
            }
        }

        public bool ShouldSetUpNuGetFeed
        {
            get
            {
                // Reads false whenever the hash is remembered, even if the stored flag is true;
                // Proceed saves the unmasked field, so the stored choice is kept.
                return this.shouldSetUpNuGetFeed && !this.isHashRemembered;
            }

            set
            {
                if (value != this.shouldSetUpNuGetFeed)
                {
                    this.shouldSetUpNuGetFeed = value;
                    this.RaisePropertyChanged("ShouldSetUpNuGetFeed");
                }

                // The refusal metric is sent whenever false is assigned while the box is shown and
                // the hash is not remembered, even if the value did not change; for example the
                // constructors assign a saved false at start-up, which already counts as a
                // refusal.
                if (this.isHashRemembered == false)
                {
                    if (this.ShouldShowNuGetCheckbox && value == false)
                    {
                        this.ReportNuGetCheckBoxUnchecked();
                    }
                }
            }
        }

        /// <summary>
        /// Gets if the NuGet checkbox should be shown.
        /// </summary>
        public bool ShouldShowNuGetCheckbox
        {
            get
            {
                return this.nuGetConfiguration.ShouldShowNuGetCheckbox;
            }
        }

        public LoginPageViewModel(
            LoginCredential credential,
            AuthenticationService authenticationService,
            SelfUpdateProvider updateHelper,
            INuGetConfigurationOperator nuGetConfigurationOperator,
            INuGetConfigMigrationOperator nuGetConfigMigrationOperator,
            IRuntimeServiceClient trackingService,
            ISettingsRepository settingsRepository)
            : this(authenticationService, updateHelper, nuGetConfigurationOperator, nuGetConfigMigrationOperator, trackingService, settingsRepository)
        {
            // Runs after the chained constructor has finished, so these values replace its
            // defaults; that constructor assigned ShouldSetUpNuGetFeed while isHashRemembered was
            // still false, so the saved setting is assigned again below with the flag in place.
            this.LoginForm.EmailField.Value = credential.Email;
            this.LoginForm.PasswordField.Value = LoginPageViewModel.FakePassword;
            this.LoginForm.RememberCredentials = true;
            this.isHashRemembered = credential.IsHashRemembered;

            this.ShouldSetUpNuGetFeed = InitializeSetupNuGetFeedCheckboxState();

            // Starts sign-in straight away with the stored email and placeholder; if validation
            // fails, the error pane opens instead.
            this.Proceed(null);
        }

        /// <summary>
        /// Instantiates a LoginViewModel instance with automatically set email.
        /// </summary>
        public LoginPageViewModel(
            string webInstallerRegistrationMail,
            AuthenticationService authenticationService,
            SelfUpdateProvider updateHelper,
            INuGetConfigurationOperator nuGetConfigurationOperator,
            INuGetConfigMigrationOperator nuGetConfigMigrationOperator,
            IRuntimeServiceClient trackingService,
            ISettingsRepository settingsRepository)
                : this(authenticationService, updateHelper, nuGetConfigurationOperator, nuGetConfigMigrationOperator, trackingService, settingsRepository)
        {
            // Only the email is preset; the password field keeps its default until the user types
            // one.
            this.LoginForm.EmailField.Value = webInstallerRegistrationMail;
        }

        /// <summary>
        /// Instantiates a LoginViewModel instance.
        /// </summary>
        public LoginPageViewModel(
            AuthenticationService authenticationService,
            SelfUpdateProvider updateHelper,
            INuGetConfigurationOperator nuGetConfigurationOperator,
            INuGetConfigMigrationOperator nuGetConfigMigrationOperator,
            IRuntimeServiceClient trackingService,
            ISettingsRepository settingsRepository)
        {
            this.PageName = "LoginPage";

            this.authenticationService = authenticationService;
            this.updateHelper = updateHelper;
            this.nuGetConfigurationOperator = nuGetConfigurationOperator;
            this.nuGetConfigMigrationOperator = nuGetConfigMigrationOperator;
            this.nuGetConfiguration = new NuGetConfiguration(nuGetConfigurationOperator, nuGetConfigMigrationOperator);

            // Navigation requests raised by info pane view models are passed on to this page's
            // Navigate.
            this.infoPaneViewModelRepository = new InfoPaneViewModelRepository(this.HandleNavigationRequired);

            this.trackingService = trackingService;
            this.settingsRepository = settingsRepository;

            this.LoginForm = new LoginFormViewModel(false);
            // Lets an open error pane follow changes to the form's Error summary.
            this.LoginForm.PropertyChanged += this.OnLoginFormErrorPropertyChanged;
            this.LoginForm.ShouldShowForgotPasswordOption = true;

            this.proceedCommand = new DelegateCommand(this.Proceed);

            this.LoginForm.RememberCredentials = true;
            // All constructors pass through here, so every page starts with the saved checkbox
            // state, or true when none can be read.
            this.ShouldSetUpNuGetFeed = InitializeSetupNuGetFeedCheckboxState();
        }

        public override void SetNavigationPending(bool navigationPending)
        {
            base.SetNavigationPending(navigationPending);

            this.navigationPending = navigationPending;
            // Recomputed here because navigation can start or finish while no login is running.
            this.UpdateProceedCommandState();
        }

        protected virtual void Proceed(object obj)
        {
            // Error is reset before validation runs, and the error branch then reads whatever
            // summary ForceValidation leaves in it.
            this.LoginForm.Error = string.Empty;
            this.LoginForm.ForceValidation();

            if (!this.LoginForm.ContainsErrors)
            {
                this.PerformLoginAsync();

                // Saved right after the background login starts rather than after it completes, so
                // the choice is stored even when the credentials are rejected.
                this.settingsRepository.SaveShouldSetupNuGetFeedSetting(this.shouldSetUpNuGetFeed);
            }
            else
            {
                var error = this.LoginForm.Error;
                this.SetValidationErrorLayout(error);
            }
        }

        protected virtual void SetValidationErrorLayout(string errorSummary)
        {
            var infoPaneViewModel = this.infoPaneViewModelRepository.GetInfoPaneViewModel<ValidationErrorInfoPaneViewModel>(errorSummary);
            // Expands the pane with the summary, keeps the email editable and keeps the submit
            // button visible.
            this.SetLayout(infoPaneViewModel, true, false, Visibility.Visible);
        }

        protected virtual void SetForgotPasswordLayout()
        {
            var infoPaneViewModel = this.infoPaneViewModelRepository.GetInfoPaneViewModel<PasswordMismatchInfoPaneViewModel>();
            this.SetLayout(infoPaneViewModel, true, false, Visibility.Visible);
        }

        protected virtual void PerformLoginAsync()
        {
            // Disables ProceedCommand and the form; only the failure branch of OnAfterLogin clears
            // this again.
            this.SetBusyState(true);
            // BeginInvoke runs PerformLogin on a thread-pool thread, and the callback fires there
            // too, so Dispatcher.Invoke moves the rest onto the UI thread; any exception from the
            // login is rethrown by EndInvoke inside that dispatcher call.
            var registerAction = new Func<AuthenticationResult>(() => this.PerformLogin());
            var callback = new AsyncCallback(result => System.Windows.Application
                    .Current.Dispatcher.Invoke(() =>
                    {
                        var loginResult = registerAction.EndInvoke(result);
                        this.OnAfterLogin(loginResult);
                    }));
            registerAction.BeginInvoke(callback, null);
        }

        protected AuthenticationResult PerformLogin()
        {
            // Runs on the background thread and reads the form fields from there; it passes the
            // remember flag and a constant true.
            var authenticationResult = this.authenticationService.Login(
                this.LoginForm.EmailField.Value,
                this.LoginForm.PasswordField.Value,
                this.LoginForm.RememberCredentials,
                true);
            return authenticationResult;
        }

        protected void OnAfterLogin(AuthenticationResult authenticationResult)
        {
            // Only Failed counts as failure; every other result goes down the success
            // path.
            if (authenticationResult == AuthenticationResult.Failed)
            {
                this.SetForgotPasswordLayout();
                // Busy is cleared only on this branch; on success it stays set while the update
                // check and navigation follow.
                this.SetBusyState(false);
            }
            else
            {
                // Runs synchronously on the UI thread, including any NuGet config writes, before
                // the update check starts.
                this.OnAuthenticationSucceeded();
                this.IsInfoPaneExpanded = false;

                // The update check runs in the background the same way as the login, and its
                // result comes back on the UI thread.
                var checkForUpdateFunction = new Func<bool>(() => this.updateHelper.CheckForUpdate());
                var callback = new AsyncCallback(result => System.Windows.Application
                        .Current.Dispatcher.Invoke(() =>
                        {
                            var shouldOfferUpdate = checkForUpdateFunction.EndInvoke(result);
                            this.OnAfterCheckForUpdate(shouldOfferUpdate);
                        }));
                checkForUpdateFunction.BeginInvoke(callback, null);
            }
        }

        protected void OnAuthenticationSucceeded()
        {
            if (this.AuthenticationSucceeded != null)
            {
                var eventArgs = new CredentialsEventArgs
                {
                    Email = this.LoginForm.EmailField.Value,
                    Password = this.LoginForm.PasswordField.Value,
                };

                this.AuthenticationSucceeded(this, eventArgs);
            }

            // All three must hold: the box is ticked, it is shown at all, and the hash is not
            // remembered.
            if (this.ShouldSetUpNuGetFeed && this.ShouldShowNuGetCheckbox && this.isHashRemembered == false)
            {
                this.SetupTelerikNuGetFeed(this.LoginForm.EmailField.Value, this.LoginForm.PasswordField.Value);
            }
        }

        protected virtual void OnAfterCheckForUpdate(bool shouldOfferUpdate)
        {
            // True offers the update through SuggestUpdate and skips navigation; false moves on to
            // the home or products page.
            if (shouldOfferUpdate)
            {
                this.updateHelper.SuggestUpdate();
            }
            else
            {
                this.Navigate(new NavigationEventArgs(NavigationAction.HomeOrProducts));
            }
        }

        private void OnLoginFormErrorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Refreshes only a pane that is already expanded, so fixing a field updates the shown
            // summary without opening the pane; once the form has no errors, the old pane stays as
            // it is.
            if (e.PropertyName == "Error" &&
                 this.IsInfoPaneExpanded == true &&
                 this.LoginForm.ContainsErrors)
            {
                this.SetValidationErrorLayout(this.LoginForm.Error);
            }
        }

        private void SetBusyState(bool busy)
        {
            // Keeps the page's and the form's busy flags in step, then decides again whether
            // ProceedCommand can run.
            this.Busy = busy;
            this.LoginForm.Busy = busy;

            this.UpdateProceedCommandState();
        }

        private void UpdateProceedCommandState()
        {
            // Example: a login in flight (Busy true) with no navigation pending gives false; when
            // both are false the command is enabled.
            var canExecute = !this.Busy && !this.navigationPending;
            this.proceedCommand.CanExecute = canExecute;
        }

        private void SetLayout(
            InfoPaneViewModelBase infoPaneViewModel,
            bool isInfoPaneExpanded,
            bool isEmailReadonly,
            Visibility submitLoginVisibility)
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

        private void SetupTelerikNuGetFeed(string username, string secret)  
        {
            try
            {
                // The config file is backed up before any change. The steps run in order: the
                // source is added only when the check reports it absent, credentials are set, and
                // legacy sources are removed. An exception stops the remaining steps, is reported
                // as a handled-error metric and is swallowed, so the sign-in flow carries on; the
                // success metric goes out only after every step has passed.
                this.nuGetConfigurationOperator.BackupConfigFile();

                if (!this.nuGetConfigurationOperator.CheckIsTelerikSourceAvailble())
                {
                    this.nuGetConfigurationOperator.AddTelerikSource();
                }

                this.nuGetConfigurationOperator.SetTelerikSourceCredentails(username, secret);

                if (this.nuGetConfigMigrationOperator.CheckIsLegacyTelerikSourceAvailable())
                {
                    this.nuGetConfigMigrationOperator.DeleteAllLegacyTelerikSources();
                }

                this.ReportNuGetFeedSetUp();
            }
            catch (Exception ex)
            {
                new Telerik.CommonInstaller.DataAccess.Helpers.HandledErrorMetricsReporter().ReportAsync(ex, "NuGetConfigurationOperatorError");
            }
        }

        private void ReportNuGetCheckBoxUnchecked()
        {
            if (this.nuGetCheckBoxMetricReported == false)
            {
                // The flag is set before sending, so a report that fails is not retried.
                this.nuGetCheckBoxMetricReported = true;

                // Any failure to build or send the metric is ignored, so it never reaches the
                // ShouldSetUpNuGetFeed setter.
                try
                {
                    var payload = Telerik.CommonInstaller.DataAccess.Helpers.PayloadFactory.GetEnvironmentDataPayload();
                    this.trackingService.ReportMetricsAsync("NuGetFeedSetUpRefused", payload);
                }
                catch
                {
                }
            }
        }

        private void ReportNuGetFeedSetUp()
        {
            // As with the refusal metric, errors here are swallowed, so a failed report does not
            // count as a failed feed setup.
            try
            {
                IDictionary<string, object> payload = Telerik.CommonInstaller.DataAccess.Helpers.PayloadFactory.GetEnvironmentDataPayload();
                this.trackingService.ReportMetricsAsync("NuGetFeedSetUp", payload);  
            }
            catch
            {
            }
        }

        private bool InitializeSetupNuGetFeedCheckboxState()
        {
            // An ArgumentException from the repository yields true, so the box starts ticked;
            // other exceptions propagate to the constructor.
            try
            {
               return this.settingsRepository.GetShouldSetupNuGetFeedSetting();
            }
            catch (ArgumentException)
            {
                return true;
            }
        }

        private string GetNuGetCheckboxTitle()
        {
            // Checked again on every read of NuGetCheckboxTitle, and no change notification is
            // raised for it, so the text shows the config as it was when the binding last read it.
            if (this.nuGetConfigMigrationOperator.CheckIsLegacyTelerikSourceAvailable())
            {
                return LoginPageViewModel.UpdateNuGetCheckboxTitle;
            }
            else
            {
                return LoginPageViewModel.SetupNuGetCheckboxTitle;
            }
        }

        private string GetNuGetCheckboxTooltip()
        {
            // Uses the same legacy-source check as the title, so the tooltip and the title always
            // describe the same action.
            if (this.nuGetConfigMigrationOperator.CheckIsLegacyTelerikSourceAvailable())
            {
                return LoginPageViewModel.UpdateNuGetCheckboxToolTipMessage;
            }
            else
            {
                return LoginPageViewModel.SetupNuGetCheckboxToolTipMessage;
            }
        }
    }
}
