/*
 * Backs the pane shown for an account awaiting activation, offering a switch-account command and a
 * command that resends the activation e-mail. A resend first sets a busy state, which disables
 * both commands and raises a Busy change notification. The authentication service call then runs
 * on a thread-pool thread. The result returns to the WPF dispatcher, which clears the busy state
 * and raises RegistrationEmailResent with the service's OperationResult. Subscribers to that event
 * and to NavigationRequired do the actual reporting and navigation; the pane only relays.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels
{
    /// <summary>
    /// A view model which represents the info pane of the <c>ControlPanelMainViewModel</c>.
    /// This view model is used in case the user attempts to log in but his account has not been activated yet.
    /// </summary>
    public class PendingActivationInfoPaneViewModel : InfoPaneViewModelBase
    {
        /// <summary>
        /// Indicates whether the info pane is busy.
        /// </summary>
        private bool busy;

        /// <summary>
        /// See <c>NavigationRequired</c>.
        /// </summary>
        private EventHandler<NavigationEventArgs> navigationRequired;

        /// <summary>
        /// See <c>RegistrationEmailResent</c>.
        /// </summary>
        private EventHandler<OperationResultEventArgs> registrationEmailResent;

        /// <summary>
        /// Initializes a new instance of the <c>PendingActivationInfoPaneViewModel</c> class.
        /// </summary>
        public PendingActivationInfoPaneViewModel()
        {
            // Both commands are constructed as DelegateCommand so that SetBusyState can later cast
            // them back and toggle CanExecute.
            this.UseAnotherAccountCommand = new DelegateCommand(this.UseAnotherAccount);
            this.ResendActivationMailCommand = new DelegateCommand(this.ResendActivationMail);
        }

        /// <summary>
        /// Raised when the info pane needs to navigate in the control panel.
        /// </summary>
        public event EventHandler<NavigationEventArgs> NavigationRequired
        {
            add
            {
                // Subscription uses a compare-and-swap retry loop: the combined delegate is stored
                // only if the field still holds the value that was read; otherwise the loop
                // repeats against the newer value.
                EventHandler<NavigationEventArgs> handler = this.navigationRequired;
                EventHandler<NavigationEventArgs> previousHandler;
                do
                {
                    previousHandler = handler;
                    var updatedHandler = (EventHandler<NavigationEventArgs>)Delegate.Combine(previousHandler, value);
                    handler = Interlocked.CompareExchange<EventHandler<NavigationEventArgs>>(ref this.navigationRequired, updatedHandler, previousHandler);
                }
                while ((object)handler != (object)previousHandler);
            }

            remove
            {
                // Removal mirrors add. Removing the only handler leaves the field null, which the
                // raising code tests for.
                EventHandler<NavigationEventArgs> handler = this.navigationRequired;
                EventHandler<NavigationEventArgs> previousHandler;
                do
                {
                    previousHandler = handler;
                    var updatedHandler = (EventHandler<NavigationEventArgs>)Delegate.Remove(previousHandler, value);
                    handler = Interlocked.CompareExchange<EventHandler<NavigationEventArgs>>(ref this.navigationRequired, updatedHandler, previousHandler);
                }
                while ((object)handler != (object)previousHandler);
            }
        }

        /// <summary>
        /// Raised when an operation for resending of a registration e-mail has completed.
        /// </summary>
        public event EventHandler<OperationResultEventArgs> RegistrationEmailResent
        {
            add
            {
                // Same compare-and-swap loop as NavigationRequired, applied to the handlers of the
                // resend result.
                EventHandler<OperationResultEventArgs> handler = this.registrationEmailResent;
                EventHandler<OperationResultEventArgs> previousHandler;
                do
                {
                    previousHandler = handler;
                    EventHandler<OperationResultEventArgs> updatedHandler = (EventHandler<OperationResultEventArgs>)Delegate.Combine(previousHandler, value);
                    handler = Interlocked.CompareExchange<EventHandler<OperationResultEventArgs>>(ref this.registrationEmailResent, updatedHandler, previousHandler);
                }
                while ((object)handler != (object)previousHandler);
            }

            remove
            {
                // Removal retries the same way until no other thread has changed the list between
                // the read and the swap.
                EventHandler<OperationResultEventArgs> handler = this.registrationEmailResent;
                EventHandler<OperationResultEventArgs> previousHandler;
                do
                {
                    previousHandler = handler;
                    EventHandler<OperationResultEventArgs> updatedHandler = (EventHandler<OperationResultEventArgs>)Delegate.Remove(previousHandler, value);
                    handler = Interlocked.CompareExchange<EventHandler<OperationResultEventArgs>>(ref this.registrationEmailResent, updatedHandler, previousHandler);
                }
                while ((object)handler != (object)previousHandler);
            }
        }

        /// <summary>
        /// Gets a command which is invoked when the user wishes to navigate to the email verification screen.
        /// </summary>
        public ICommand UseAnotherAccountCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a command which is invoked when the user wishes to resend the email which contains the account activation link.
        /// </summary>
        public ICommand ResendActivationMailCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether the info pane is busy.
        /// </summary>
        public bool Busy
        {
            get
            {
                return this.busy;
            }

            set
            {
                // Assigning the current value returns early, so PropertyChanged fires only on a
                // real change. For example, SetBusyState(false) on an idle pane raises no
                // notification.
                if (this.busy == value)
                {
                    return;
                }

                this.busy = value;
                this.RaisePropertyChanged("Busy");
            }
        }

        /// <summary>
        /// Navigates to the email verification screen.
        /// </summary>
        /// <param name="param">Command specific parameter.</param>
        private void UseAnotherAccount(object param)
        {
            // Does nothing without a subscriber; otherwise asks for the VerifyEmail navigation
            // action.
            if (this.navigationRequired != null)
            {
                this.navigationRequired(this, new NavigationEventArgs(NavigationAction.VerifyEmail));
            }
        }

        /// <summary>
        /// Resends the activation email to the mail address given as the param.
        /// </summary>
        /// <param name="param">A tring which contains the e-mail address to which the email has to be sent.</param>
        private void ResendActivationMail(object param)
        {
            string email = param as string;
            // A missing or non-string parameter returns before the busy state is touched, so both
            // commands stay enabled.
            if (email == null)
            {
                return;
            }

            // Busy is set on the calling thread before the call starts, so the disabled command
            // cannot start a second resend while this one is pending.
            this.SetBusyState(true);
            Func<OperationResult> resendRegistrationEmail = () =>
            {
                return AuthenticationService.Instance.ResendRegistrationEmail(email);
            };

            AsyncCallback cb = (result) =>
            {
                // The callback runs on a thread-pool thread, so result handling is marshalled onto
                // the application dispatcher. Invoke blocks that worker thread until the work on
                // the UI thread finishes.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => 
                {
                    // EndInvoke collects the value returned by ResendRegistrationEmail, or
                    // rethrows the exception it threw, and pairs with the BeginInvoke call below.
                    OperationResult asyncResult = resendRegistrationEmail.EndInvoke(result);
                    // Busy is cleared before the event is raised, so handlers already see Busy as
                    // false and both commands enabled.
                    this.SetBusyState(false);
                    this.RaiseRegistrationEmailResend(asyncResult);
                }));
            };

            // The delegate's BeginInvoke queues the service call to the thread pool and returns at
            // once. No state object is passed, because the callback captures the delegate itself.
            resendRegistrationEmail.BeginInvoke(cb, null);
        }

        /// <summary>
        /// Raises the <c>RegistrationEmailResent</c> event.
        /// </summary>
        /// <param name="operationResult">The operation result returned by the authentication service.</param>
        private void RaiseRegistrationEmailResend(OperationResult operationResult)
        {
            // When no handler is attached nothing is raised, and the operation result is
            // discarded.
            if (this.registrationEmailResent != null)
            {
                this.registrationEmailResent(this, new OperationResultEventArgs(operationResult));
            }
        }

        /// <summary>
        /// Configures the view model according to the given state.
        /// </summary>
        /// <param name="busy">
        /// True to indicate that the info pane is busy; otherwise false.
        /// </param>
        private void SetBusyState(bool busy)
        {
            ((DelegateCommand)this.ResendActivationMailCommand).CanExecute = !busy;
            ((DelegateCommand)this.UseAnotherAccountCommand).CanExecute = !busy;
            // The commands are disabled before Busy changes, so a view reacting to the Busy
            // notification already sees them disabled. The casts rely on the constructor having
            // created both commands as DelegateCommand.
            this.Busy = busy;
        }
    }
}
