/*
 * Formats a subscription's expiration date as "Expired on …" or "Expires on …" using the fixed
 * pattern MMM dd, yyyy. A null or non-Subscription input throws, and so does a status outside the
 * checked cases.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.ControlPanel.Converters {
    public class SubscriptionExpirationTextConverter : IValueConverter {
        private const string ExpirateDateFormatString = "MMM dd, yyyy";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var data = value as Subscription;
            if(data == null) {
                throw new ArgumentException();
            }

            // The invariant culture keeps month abbreviations and layout the same whatever the
            // binding's culture parameter says.
            var expirationDate = data.ExpirationDate.ToString(ExpirateDateFormatString, CultureInfo.InvariantCulture);
            // Expired is checked first, so a status whose bits fall within both Expired and
            // Expiring gets the past-tense text.
            if(ExpirationStatus.Expired.HasFlag(data.ExpirationStatus)) {
                return string.Format("Expired on {0}", expirationDate);
            }

            if(ExpirationStatus.Expiring.HasFlag(data.ExpirationStatus) || ExpirationStatus.Active.HasFlag(data.ExpirationStatus)) {
                return string.Format("Expires on {0}", expirationDate);
            }

            throw new ArgumentOutOfRangeException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
