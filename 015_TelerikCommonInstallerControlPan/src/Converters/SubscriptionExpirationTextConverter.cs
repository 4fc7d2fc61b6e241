/*
 * Builds the expiration caption for a subscription, choosing between an "Expired on" form and an
 * "Expires on" form around its expiration date.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    public class SubscriptionExpirationTextConverter : IValueConverter
    {
        /// <summary>
        /// A three-letter month, a two-digit day and a four-digit year.
        /// </summary>
        private const string ExpirateDateFormatString = "MMM dd, yyyy";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var subscription = value as Application.DataModel.Subscription;
            if (subscription == null)
            {
                throw new ArgumentException();
            }
            // The date uses the invariant culture and ignores the culture passed in, so month
            // abbreviations stay in English.
            string expDate = subscription.ExpirationDate.ToString(ExpirateDateFormatString, CultureInfo.InvariantCulture);

            // HasFlag is called on the group, so this tests whether the subscription's status lies
            // within Expired. Because it is checked first, a status inside both groups
            // reads as expired.
            if (Application.DataModel.ExpirationStatus.Expired.HasFlag(subscription.ExpirationStatus))
            {
                return string.Format("Expired on {0}", expDate);
            }
            // Unlike the colour converter, which needs exact equality for these states, any status
            // within the Expiring or Active groups reads as a future expiry.
            if (Application.DataModel.ExpirationStatus.Expiring.HasFlag(subscription.ExpirationStatus) ||
                Application.DataModel.ExpirationStatus.Active.HasFlag(subscription.ExpirationStatus))
            {
                return string.Format("Expires on {0}", expDate);
            }

            // Statuses outside all three groups throw here.
            throw new ArgumentOutOfRangeException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
