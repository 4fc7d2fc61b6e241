/*
 * Backs a page that asks for a second email address beside a pending one, validates it, and asks
 * the authentication service for that account's status before navigating. Edits to Email trim and
 * revalidate the value, and the resulting errors reach bindings through IDataErrorInfo. Proceed
 * revalidates and shows an error summary in the info pane on failure. Otherwise it runs the status
 * lookup on a background delegate and marshals the result back to the application dispatcher. The
 * status then picks registration or login navigation, and the proceed command is disabled while
 * busy or while a navigation is pending.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using System.ComponentModel;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class VerifyEmailPageViewModel : InfoPanePageViewModelBase, IDataErrorInfo
    {
        public const string EmailFieldPropertyName = "Email";
        public const string RequiredFieldFormatString = "{0} is required";
        public const string InvalidFormatErrorFormatString = "{0} format is not valid";
        public const string InvalidErrorFormatString = "{0} is not valid";
        /// <summary>
        /// Set once in the constructor and sent with every status lookup and navigation payload; an
        /// Email equal to it, ignoring case, is rejected.
        /// </summary>
        private readonly string pendingEmail;
        /// <summary>
        /// Per-property messages, keyed by property name, read by the indexer and by Proceed.
        /// </summary>
        private readonly ErrorContainer errors = new ErrorContainer();
        private readonly DelegateCommand proceedCommand;
        private string email;
        private bool busy;
        /// <summary>
        /// Kept only so UpdateProceedCommandState can combine it with Busy.
        /// </summary>
        private bool navigationPending;
        
        public VerifyEmailPageViewModel(string pendingEmail)
        {
            this.PageName = "VerifyEmailPage";
            this.pendingEmail = pendingEmail;
            this.proceedCommand = new DelegateCommand(this.Proceed);
        }
        
        public ICommand ProceedCommand
        {
            get
            {
                return this.proceedCommand;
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
        
        public string Email
        {
            get
            {
                return this.email;
            }
            set
            {
                // The comparison uses the untrimmed incoming value, so assigning a space-padded
                // copy of the current address still revalidates and raises the change.
                if (this.email == value)
                {
                    return;
                }
                this.email = value;
                if (this.email != null)
                {
                    this.email = this.email.Trim();
                }
                this.ValidateEmailField();
                this.RaisePropertyChanged(EmailFieldPropertyName);
            }
        }
        
        public string Error
        {
            get
            {
                // The object-level error is always empty; field messages come only from the
                // indexer.
                return string.Empty;
            }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // Only the "Email" key is ever set by this class, so other columns get whatever
                // ErrorContainer returns for an absent key.
                return this.errors.GetError(columnName);
            }
        }

        public override void SetNavigationPending(bool navigationPending)
        {
            this.navigationPending = navigationPending;
            this.UpdateProceedCommandState();
        }
        
         protected virtual void ForceValidation()
        {
            // Validation runs even if Email was never assigned, so a null Email yields "Email is
            // required" from the format constant.
            this.ValidateEmailField();
            this.RaisePropertyChanged(EmailFieldPropertyName);
        }

        protected virtual void PerformClientStatusCheckAsync()
        {
            this.SetBusyState(true);
            // The lambda reads Email when it runs on the background thread, not when it is
            // created.
            Func<AccountStatus> getClientStatusAction = () => AuthenticationService.Instance.GetClientStatus(this.pendingEmail, this.Email);
            AsyncCallback callbackAction = result =>
                {
                    // Invoke blocks the worker until the dispatcher thread has handled the result,
                    // so navigation and property changes happen on that thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            // EndInvoke rethrows any exception from GetClientStatus, here on the
                            // dispatcher thread.
                            AccountStatus status = getClientStatusAction.EndInvoke(result);
                            this.OnAfterClientStatusCheckPerformed(status);
                        }));
                };
            // BeginInvoke queues the lookup to the thread pool and returns at once; no state
            // object is passed.
            getClientStatusAction.BeginInvoke(callbackAction, null);
        }

        protected virtual void SetValidationErrorLayout(string error)
        {
            this.InfoPaneViewModel = new ValidationErrorInfoPaneViewModel(error);
            // Expanding the pane makes the newly set error view visible.
            this.IsInfoPaneExpanded = true;
        }

        protected virtual void ResendActivationEmail()
        {
            AuthenticationService.Instance.ResendRegistrationEmail(this.Email);
        }

        protected void Proceed(object param)
        {
            this.ForceValidation();
            // Any stored message blocks the service call; the summary gathers all of them.
            if (this.errors.ContainsErrors)
            {
                this.SetValidationErrorLayout(this.errors.GetErrorSummary());
                return;
            }

            this.PerformClientStatusCheckAsync();
        }
        
        protected void OnAfterClientStatusCheckPerformed(AccountStatus status)
        {
            switch (status)
            {
                case AccountStatus.New:
                    this.Navigate(new NavigationEventArgs(NavigationAction.Register, new RegistrationInfo(this.pendingEmail, this.Email)));
                    break;
                case AccountStatus.Associated:
                case AccountStatus.Active:
                    this.Navigate(new NavigationEventArgs(NavigationAction.Login, new AccountInfo(this.pendingEmail, this.Email, status)));
                    break;
                case AccountStatus.Inactive:
                    // An inactive account has its activation email resent, then goes to login
                    // carrying the same Inactive status.
                    this.ResendActivationEmail();
                    this.Navigate(new NavigationEventArgs(NavigationAction.Login, new AccountInfo(this.pendingEmail, this.Email, status)));
                    break;
                default:
                    // Any status beyond the four handled ones throws.
                    throw new InvalidOperationException("Unexpected account status.");
            }
        }

        private void ValidateEmailField()
        {
            this.errors.ClearError(EmailFieldPropertyName);
            // Checks run in order and stop at the first failure, so at most one message is stored
            // for the field.
            if (string.IsNullOrEmpty(this.Email))
            {
                this.errors.SetError(EmailFieldPropertyName, string.Format(RequiredFieldFormatString, EmailFieldPropertyName));
                return;
            }
            if (!EmailValidator.CheckValidEmail(this.Email))
            {
                this.errors.SetError(EmailFieldPropertyName, string.Format(InvalidFormatErrorFormatString, EmailFieldPropertyName));
                return;
            }
            // A well-formed address that differs from the pending one only in letter case still
            // matches here and gets "Email is not valid".
            if (this.Email.Equals(this.pendingEmail, StringComparison.InvariantCultureIgnoreCase))
            {
                this.errors.SetError(EmailFieldPropertyName, string.Format(InvalidErrorFormatString, EmailFieldPropertyName));
            }
        }
        
        private void SetBusyState(bool busy)
        {
            this.Busy = busy;
            this.UpdateProceedCommandState();
        }

        private void UpdateProceedCommandState()
        {
            // Proceed is allowed only when no lookup is busy and no navigation is pending; either
            // flag disables it.
            this.proceedCommand.CanExecute = !this.Busy && !this.navigationPending;
        }
    }
}
