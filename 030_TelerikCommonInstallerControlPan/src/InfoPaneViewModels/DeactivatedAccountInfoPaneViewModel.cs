/*
 * Backs the pane shown for a deactivated account with two commands created in the constructor. The
 * open-link command hands a string parameter to the browser service. The switch-account command
 * raises NavigationRequired to ask for the e-mail verification action. The pane holds no state
 * beyond its handler list and never navigates itself, so switching accounts depends on a
 * subscriber.
 */
using System;
using System.Threading;
using System.Windows.Input;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels
{
    /// <summary>
    /// A view model which represents the info pane of the <c>ControlPanelMainViewModel</c>.
    /// This view model is used in case the user attempts to log in to a deactivated account.
    /// </summary>
    public class DeactivatedAccountInfoPaneViewModel : InfoPaneViewModelBase
    {
        /// <summary>
        /// See <c>NavigationRequired</c>.
        /// </summary>
        private EventHandler<NavigationEventArgs> navigationRequired;

        /// <summary>
        /// Initializes a new instance of the <c>DeactivatedAccountInfoPaneViewModel</c> class.
        /// </summary>
        public DeactivatedAccountInfoPaneViewModel()
        {
            // Both commands are created once here, and the properties have private setters, so a
            // view binding to them always gets these same instances.
            this.OpenLinkCommand = new DelegateCommand(this.OpenLink);
            this.UseAnotherAccountCommand = new DelegateCommand(this.UseAnotherAccount);
        }

        /// <summary>
        /// Raised when the info pane needs to navigate in the control panel.
        /// </summary>
        public event EventHandler<NavigationEventArgs> NavigationRequired
        {
            add
            {
                // Subscribing builds a new combined delegate and stores it with CompareExchange
                // only if the field still holds the delegate that was read. If another thread
                // changed the field in the meantime, the returned value differs and the loop
                // retries against that newer list, so no concurrent subscription is lost.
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
                // Same retry loop as add. Removing a handler that was never added leaves the list
                // unchanged, and removing the last one leaves the field null.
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
        /// Gets a command which is invoked in order to open a URL in the user's default web browser.
        /// </summary>
        public ICommand OpenLinkCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a command which is invoked in order to navigate to the email verification screen.
        /// </summary>
        public ICommand UseAnotherAccountCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Opens the given URL in the default browser of the system.
        /// </summary>
        /// <param name="param">A string which contains the URL which has to be opened in the default browser.</param>
        private void OpenLink(object param)
        {
            // Any parameter that is not a string, including null, is silently ignored rather than
            // causing an exception.
            string url = param as string;
            if (url != null)
            {
                BrowserService.Instance.TryOpenUrl(url);
            }
        }

        /// <summary>
        /// Navigates to the email verification screen.
        /// </summary>
        /// <param name="param">Command specific parameter.</param>
        private void UseAnotherAccount(object param)
        {
            // With no subscriber the command does nothing; otherwise the VerifyEmail action is
            // passed to the subscribers and handling is left to them.
            if (this.navigationRequired != null)
            {
                this.navigationRequired(this, new NavigationEventArgs(NavigationAction.VerifyEmail));
            }
        }
    }
}
