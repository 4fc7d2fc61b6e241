/*
 * Turns subscription remainders fetched from the runtime service into Subscription objects that
 * carry an expiration status. GetSubscriptions calls GetSubscriptionRemainders, which reports any
 * exception and returns null, and that null becomes an empty result. Otherwise each remainder's
 * text and expiration date are copied into a Subscription, and ExpirationStatusRetriever derives
 * the status from the same date.
 */
using System;
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.Entitlement.DataModels;

namespace Telerik.CommonInstaller.Application.Notifications
{
    public class SubscriptionNotificationsChecker
    {
        private readonly int offsetInDays;

        public SubscriptionNotificationsChecker(int offsetInDays)
        {
            this.offsetInDays = offsetInDays;
        }

        public IList<Subscription> GetSubscriptions()
        {
            var subscriptionRemainders = this.GetSubscriptionRemainders();
            if (subscriptionRemainders == null)
            {
                // An empty array rather than null, so callers can iterate the result without a
                // null check even after a service failure.
                return new Subscription[0];
            }

            var subscriptions = new List<Subscription>();
            var expirationStatusRetriever = new ExpirationStatusRetriever();
            foreach (SubscriptionRemainder subscriptionRemainder in subscriptionRemainders)
            {
                ExpirationStatus status = expirationStatusRetriever.GetStatus(subscriptionRemainder.ExpirationDate);
                subscriptions.Add(new Subscription(subscriptionRemainder.Text, subscriptionRemainder.ExpirationDate, status));
            }

            return subscriptions;
        }

        private SubscriptionRemainder[] GetSubscriptionRemainders()
        {
            try
            {
                // The same offset is passed as both arguments.
                return RuntimeServiceClient.Instance.GetSubscriptionRemainders(this.offsetInDays, this.offsetInDays);
            }
            catch (Exception ex)
            {
                new HandledErrorMetricsReporter().ReportAsync(ex, "GetSubscriptionRemaindersError");
                return null;
            }
        }
    }
}
