/*
 * Sorts an expiration date into one of four statuses by comparing it with a fixed reference time
 * and a threshold in days: already expired and still inside the threshold, expired beyond it,
 * expiring within it, or further off.
 */
using System;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class ExpirationStatusRetriever
    {
        private readonly DateTime now;
        private readonly int thresholdInDays;

        /// <summary>
        /// DateTime.Now is read once here, so a long-lived instance keeps judging against its
        /// creation time.
        /// </summary>
        public ExpirationStatusRetriever()
            : this(DateTime.Now, SubscriptionConstants.DefaultOffset)
        {
        }

        public ExpirationStatusRetriever(DateTime now, int threshold)
        {
            this.now = now;
            thresholdInDays = threshold;
        }

        public ExpirationStatus GetStatus(DateTime expirationDate)
        {
            // With a threshold of 30, expired 10 days ago gives High and 40 days ago gives
            // Renewal; expiring in 20 days gives Expiring and in 40 days gives Active. Both
            // boundaries are inclusive, and a date equal to now counts as expired.
            if (expirationDate <= now)
            {
                if (expirationDate + TimeSpan.FromDays(thresholdInDays) >= now)
                {
                    return ExpirationStatus.High;
                }

                return ExpirationStatus.Renewal;
            }

            if (expirationDate - TimeSpan.FromDays(thresholdInDays) <= now)
            {
                return ExpirationStatus.Expiring;
            }

            return ExpirationStatus.Active;
        }
    }
}
