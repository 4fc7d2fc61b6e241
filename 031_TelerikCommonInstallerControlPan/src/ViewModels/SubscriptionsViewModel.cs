/*
 * Supplies the subscriptions window with its rows and with a command that opens the renewal page
 * in a browser. The rows are read once, in the constructor, from a
 * SubscriptionNotificationsChecker. Each becomes display text, a formatted expiration date and an
 * expired flag, and the list does not refresh afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Notifications;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.Notifier.ViewModels
{
    class SubscriptionsViewModel
    {
        private readonly DelegateCommand renewSubscriptionsCommand;
        private IList<Subscription> subscriptions;

        public SubscriptionsViewModel()
        {
            this.subscriptions = this.GetSubscriptions();
            this.renewSubscriptionsCommand = new DelegateCommand(this.RenewSubscriptions);
        }

        public IList<Subscription> Subscriptions
        {
            get { return this.subscriptions; }
            private set { this.subscriptions = value; }
        }

        public ICommand RenewSubscriptionsCommand
        {
            get { return this.renewSubscriptionsCommand; }
        }

        private IList<Subscription> GetSubscriptions()
        {
            var result = new List<Subscription>();
            var checker = new SubscriptionNotificationsChecker(SubscriptionConstants.DefaultOffset);
            var subscriptions = checker.GetSubscriptions();
            foreach (var subscription in subscriptions)
            {
                // Compared against local time when the view model is built, so a subscription that
                // expires while the window stays open keeps IsExpired false.
                bool isExpired = subscription.ExpirationDate < DateTime.Now;
                string expirationDate = this.GetFormattedExpirationDate(subscription.ExpirationDate);
                result.Add(new Subscription(subscription.Text, expirationDate, isExpired));
            }

            return result;
        }

        private void RenewSubscriptions(object param)
        {
            var browserService = BrowserService.Instance;
            // The command parameter is ignored, and whether TryOpenUrl succeeded is not checked.
            browserService.TryOpenUrl(TelerikWebsiteLinks.Instance.RenewProductUri);
        }

        private string GetFormattedExpirationDate(DateTime launchDate)
        {
            // The invariant culture keeps English month abbreviations whatever the system locale
            // is, and ToUpper turns "Mar." into "MAR.". The "{0}" format only passes the string
            // through.
            return string.Format("{0}", launchDate.ToString("MMM. dd, yyyy", DateTimeFormatInfo.InvariantInfo)).ToUpper();
        }
    }

    /// <summary>
    /// Immutable display row; ExpirationDate already holds the formatted text, not a date value.
    /// </summary>
    class Subscription
    {
        public Subscription(string text, string expirationDate, bool isExpired)
        {
            this.Text = text;
            this.ExpirationDate = expirationDate;
            this.IsExpired = isExpired;
        }

        public string Text
        {
            get;
            private set;
        }

        public string ExpirationDate
        {
            get;
            private set;
        }

        public bool IsExpired
        {
            get;
            private set;
        }
    }
}
