/*
 * Backs the subscriptions page: it wraps the subscription list in a SubscriptionsViewModel that is
 * created on first use, reports whether any high-priority renewals exist, and offers commands to
 * renew and to go back Home. Renewing opens the renew-product link through the browser service and
 * then reports the action to the tracker with the chosen subscription. The one-argument
 * constructor uses the shared browser service instance and a new ActionTracker; the three-argument
 * one takes both services from the caller, so they can be replaced.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class SubscriptionsPageViewModel : NavigationPageViewModel
    {
        private readonly IList<Subscription> subscriptions;
        private readonly IBrowserService browserService;
        private readonly IActionTracker actionTracker;
        private SubscriptionsViewModel subscriptionsViewModel;

        public SubscriptionsPageViewModel(IList<Subscription> subscriptions)
            : this(subscriptions, BrowserService.Instance, new ActionTracker())
        {
        }

        public SubscriptionsPageViewModel(IList<Subscription> subscriptions, IBrowserService browserService, IActionTracker actionTracker)
        {
            this.PageName = "SubscriptionsPage";
            this.subscriptions = subscriptions;
            this.browserService = browserService;
            this.actionTracker = actionTracker;

            this.RenewActionCommand = new DelegateCommand(this.RenewAction);
            this.NavigateBackCommand = new DelegateCommand(this.NavigateBack);
        }

        /// <summary>
        /// Reading this creates the SubscriptionsViewModel if it does not exist yet.
        /// </summary>
        public bool HasHighPriorityRenewalSubscriptions
        {
            get
            {
                return this.SubscriptionsViewModel.HighPriorityRenewalSubscriptionsFilter.Count > 0;
            }
        }

        public SubscriptionsViewModel SubscriptionsViewModel
        {
            get
            {
                if (this.subscriptionsViewModel == null)
                    this.subscriptionsViewModel = new SubscriptionsViewModel(this.subscriptions);

                return this.subscriptionsViewModel;
            }
        }

        public ICommand RenewActionCommand { get; private set; }

        public ICommand NavigateBackCommand { get; private set; }

        /// <summary>
        /// The link is opened first, and the action is tracked whatever TryOpenUrl returns, since
        /// its result is not checked.
        /// </summary>
        private void RenewAction(object subscriptionObject)
        {
            this.browserService.TryOpenUrl(TelerikWebsiteLinks.Instance.RenewProductUri);
            // A parameter that is not a Subscription becomes null and is passed to the tracker as
            // such.
            var subscription = subscriptionObject as Subscription;
            // The returned task is not awaited, so RenewAction returns without waiting for the
            // tracking call to finish.
            this.actionTracker.TrackActionExecutedAsync("SubscriptionRenewAction", subscription);
        }

        /// <summary>
        /// Going back always goes to the Home page, whichever page came before.
        /// </summary>
        private void NavigateBack()
        {
            this.Navigate(new NavigationEventArgs(NavigationAction.Home));
        }
    }
}
