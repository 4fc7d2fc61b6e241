/*
 * Backs the subscriptions page. It passes the subscription list to a SubscriptionsViewModel, which
 * does the filtering and is built lazily. It also exposes two commands: one opens the product
 * renewal link in a browser and records the action, and the other navigates to the home page. The
 * browser and tracking services can be injected, or default to the shared BrowserService instance
 * and a new ActionTracker.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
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

        /// <summary>
        /// Supplies the default browser service and a fresh tracker to the full constructor.
        /// </summary>
        public SubscriptionsPageViewModel(IList<Subscription> subscriptions)
            : this(subscriptions, BrowserService.Instance, new ActionTracker())
        {
        }

        public SubscriptionsPageViewModel(
            IList<Subscription> subscriptions,
            IBrowserService browserService,
            IActionTracker actionTracker)
        {
            this.PageName = "SubscriptionsPage";
            this.subscriptions = subscriptions;
            this.browserService = browserService;
            this.actionTracker = actionTracker;
            this.RenewActionCommand = new DelegateCommand(new Action<object>(this.RenewAction));
            this.NavigateBackCommand = new DelegateCommand(new Action(this.NavigateBack));
        }

        /// <summary>
        /// Reading this creates the SubscriptionsViewModel if it does not exist yet. Filter counts
        /// are computed only when that model is built, so this value does not change afterwards.
        /// </summary>
        public bool HasHighPriorityRenewalSubscriptions
        {
            get { return this.SubscriptionsViewModel.HighPriorityRenewalSubscriptionsFilter.Count > 0; }
        }

        /// <summary>
        /// Built on first access from the list given at construction, then reused for every later
        /// access.
        /// </summary>
        public SubscriptionsViewModel SubscriptionsViewModel
        {
            get
            {
                if (this.subscriptionsViewModel == null)
                {
                    this.subscriptionsViewModel = new SubscriptionsViewModel(this.subscriptions);
                }

                return this.subscriptionsViewModel;
            }
        }

        public ICommand RenewActionCommand { get; private set; }
        public ICommand NavigateBackCommand { get; private set; }

        /// <summary>
        /// The command parameter is used only for tracking, and the same renewal link opens
        /// whatever is passed. A parameter that is not a Subscription is tracked as null. The
        /// result of TryOpenUrl is not checked, so tracking runs whether or not the browser opened.
        /// </summary>
        private void RenewAction(object subscriptionObject)
        {
            this.browserService.TryOpenUrl(TelerikWebsiteLinks.Instance.RenewProductUri);
            this.actionTracker.TrackActionExecutedAsync("SubscriptionRenewAction", subscriptionObject as Subscription);
        }

        private void NavigateBack()
        {
            this.Navigate(new Telerik.CommonInstaller.ControlPanel.Navigation.NavigationEventArgs(NavigationAction.Home));
        }
    }
}
