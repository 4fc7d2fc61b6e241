/*
 * The wizard's sign-in step with two forms: signing in with an existing account, or registering
 * a new one. Next uses the form the user filled in (the sign-in form once it has input), runs the
 * sign-in or registration off the UI thread and moves on to the installation when it succeeds;
 * otherwise the form shows why. Back returns to the options page. A registration takes the
 * activation e-mail template of the product collection being installed, when there is one.
 */
using System;
using System.Windows.Threading;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Navigation;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels
{
    /// <summary>
    /// Both navigation commands stay disabled while a sign-in or registration is running or the
    /// host has marked navigation pending.
    /// </summary>
    public abstract class AuthenticationPageViewModelBase : ForwardBackwardNavigationPageViewModel
    {
        private const string LoginFailedMessage = "Login failed. Please try again.";

        private readonly ProductCollection productCollection;
        private bool navigationPending;

        /// <summary>
        /// Back goes to the options step and Next to the install step; the base class turns these
        /// into the two commands.
        /// </summary>
        protected AuthenticationPageViewModelBase(Dispatcher mainDispatcher, ProductCollection productCollection = null)
            : base(new NavigationEventArgs(NavigationAction.Option), new NavigationEventArgs(NavigationAction.Install))
        {
            this.MainDispatcher = mainDispatcher;
            this.productCollection = productCollection;

            // A virtual call in the constructor, so a derived override runs before the derived
            // constructor body.
            this.LoginForm = this.CreateLoginFormViewModel();
            this.RegistrationForm = new RegistrationFormViewModel(true);
        }

        public LoginFormViewModel LoginForm { get; private set; }

        public RegistrationFormViewModel RegistrationForm { get; private set; }

        /// <summary>
        /// The flag takes effect at once, because the command states are recomputed here.
        /// </summary>
        public override void SetNavigationPending(bool navigationPending)
        {
            this.navigationPending = navigationPending;
            this.UpdateCommandStates();
        }

        protected virtual LoginFormViewModel CreateLoginFormViewModel()
        {
            return new LoginFormViewModel(true);
        }

        protected virtual void OnLoginSuccessful()
        {
            this.NavigateToNextStep();
        }

        protected virtual void OnRegistrationSuccessful()
        {
            this.NavigateToNextStep();
        }

        protected override bool GetNavigateToNextStepCanExecuteState()
        {
            return !this.Busy && !this.navigationPending;
        }

        protected override bool GetNavigateBackCanExecuteState()
        {
            return !this.Busy && !this.navigationPending;
        }

        protected override void GoToNextStep(object param)
        {
            // Signs in when the login form has input or the registration form is empty; registers
            // only when the login form is empty and the registration form is not. If both are
            // empty, sign-in runs and validation reports the required fields.
            if (!this.LoginForm.IsEmpty || this.RegistrationForm.IsEmpty)
            {
                this.Login();
            }
            else
            {
                this.Register();
            }
        }

        private void Login()
        {
            this.LoginForm.Error = string.Empty;
            this.LoginForm.ForceValidation();
            // If any visible field has an error, the service is never called; the messages are
            // already in the form's Error.
            if (this.LoginForm.ContainsErrors)
            {
                return;
            }

            // Values are read on the UI thread before the operation starts, so the background
            // delegate does not touch the form.
            var email = this.LoginForm.EmailField.Value;
            var password = this.LoginForm.PasswordField.Value;
            var rememberCredentials = this.LoginForm.RememberCredentials;
            // Any failed result gives the same fixed message, whatever the reason the service
            // returned.
            this.RunInBackground(
                () => AuthenticationService.Instance.Login(email, password, rememberCredentials) == AuthenticationResult.Success,
                this.OnLoginSuccessful,
                () => this.LoginForm.Error = LoginFailedMessage);
        }

        private void Register()
        {
            this.RegistrationForm.Error = string.Empty;
            this.RegistrationForm.ForceValidation();
            if (this.RegistrationForm.ContainsErrors)
            {
                return;
            }

            var form = this.RegistrationForm;
            // With no product collection, the registration is sent without a template.
            var activationEmailTemplate = this.productCollection == null ? null : this.productCollection.ActivationEmailTemplate;
            // Assigned on the worker thread and read by the failure action on the UI thread, after
            // EndInvoke has finished the call.
            OperationResult result = null;
            this.RunInBackground(
                () =>
                {
                    result = AuthenticationService.Instance.RegisterNewUser(
                        form.FirstNameField.Value,
                        form.LastNameField.Value,
                        form.CompanyField.Value,
                        CountryService.GetCountryId(form.CountryField.Value),
                        form.EmailField.Value,
                        form.PhoneField.Value,
                        activationEmailTemplate,
                        null);
                    return result.OperationSuccessful;
                },
                this.OnRegistrationSuccessful,
                () => form.Error = result.DisplayMessage);
        }

        /// <summary>
        /// Busy is set and the commands are disabled before the operation starts, so Next and Back
        /// cannot be pressed again while it runs.
        /// </summary>
        private void RunInBackground(Func<bool> operation, Action onSuccess, Action onFailure)
        {
            this.Busy = true;
            this.UpdateCommandStates();

            // The completion callback runs off the UI thread; Invoke marshals the rest onto the
            // main dispatcher.
            AsyncCallback callback = (r) => this.MainDispatcher.Invoke(new Action(() =>
            {
                // Busy is cleared before the outcome is handled, so a failure leaves the commands
                // enabled for another try.
                this.Busy = false;
                this.UpdateCommandStates();

                // EndInvoke returns the operation's result and rethrows any exception it threw,
                // here on the dispatcher thread.
                if (operation.EndInvoke(r))
                {
                    onSuccess();
                }
                else
                {
                    onFailure();
                }
            }));

            // Starts the operation asynchronously and returns at once; the outcome is handled only
            // in the callback.
            operation.BeginInvoke(callback, null);
        }
    }
}
