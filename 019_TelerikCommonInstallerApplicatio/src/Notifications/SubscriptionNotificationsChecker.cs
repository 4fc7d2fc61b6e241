/*
 * Fetches the signed-in user's subscription reminders from the product version service for a
 * window of 60 days back and 60 days ahead. Each reminder becomes a Subscription holding its text
 * and expiration date. A service failure is swallowed, so callers get the reminders from the last
 * successful request, or none.
 */
using System;
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.ProductVersionService;
using Telerik.WebSite.DataContracts.Subscription;

namespace Telerik.CommonInstaller.Application.ControlPanel.Notifications
{
    public class SubscriptionNotificationsChecker
    {
        public SubscriptionNotificationsChecker()
        {
            ISingleSignOnHelper credentialHelper = new UserCredentialRepository();
            authenticationDataHelper = new AuthenticationDataHelper(credentialHelper);
        }
        
        public IList<Subscription> GetSubscriptions()
        {
            // The service is asked again on every call rather than once per object.
            this.EnsureSubscriptionRemaindersRequested();

            if (this.remainders == null)
            {
                // Reached only if no request has succeeded yet.
                return new Subscription[0]; 
            }

            var subscriptions = new List<Subscription>();
            foreach (var remainder in this.remainders)
            {
                subscriptions.Add(new Subscription(remainder.Text, remainder.ExpirationDate));
            }

            return subscriptions;
        }

        /// <summary>
        /// Both offsets are 60 days, given as days, hours, minutes and seconds.
        /// </summary>
        private static readonly TimeSpan PastOffset = new TimeSpan(60, 0, 0, 0);
        private static readonly TimeSpan FutureOffset = new TimeSpan(60, 0, 0, 0);

        private const int FuturePeriodInDays = 60;
        private const int PastPeriodInDays = 60;

        private readonly IAuthenticationDataHelper authenticationDataHelper;
        private SubscriptionRemainder[] remainders;
        
        private void EnsureSubscriptionRemaindersRequested()
        {
            var credential = this.authenticationDataHelper.ReadLoginData();
            try
            {
                // On a ProductVersionServiceException the field is not assigned, so it keeps the
                // result of an earlier successful call. Other exceptions propagate to the caller.
                this.remainders = ProductVersionServiceWrapper.Instance.GetSubscriptionRemaindersFromInstaller(
                    credential,
                    SubscriptionNotificationsChecker.PastOffset,
                    SubscriptionNotificationsChecker.FutureOffset);
            }
            catch (ProductVersionServiceException)
            {
                // do nothing, just preventing an exception on the main form
            }
        }
    }
}
