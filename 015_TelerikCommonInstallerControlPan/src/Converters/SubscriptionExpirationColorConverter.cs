/*
 * Picks the colour for a subscription's expiration state. It returns fixed hex strings for the
 * expired and expiring states, and the application's CollectionColorBrush resource for the active
 * state.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    public class SubscriptionExpirationColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Application.DataModel.Subscription subscription = value as Application.DataModel.Subscription;

            if (subscription == null)
            {
                // A null or non-Subscription value throws rather than falling back to a colour.
                throw new ArgumentException();
            }
            // This is a group test: any status inside Expired matches. A zero status also matches,
            // since HasFlag(0) is true. Expiring and Active below need exact equality, and any
            // other value throws.
            if (Application.DataModel.ExpirationStatus.Expired.HasFlag(subscription.ExpirationStatus))
            {
                return "#FF0000";
            }
            if (Application.DataModel.ExpirationStatus.Expiring == subscription.ExpirationStatus)
            {
                return "#E2951B";
            }
            if (Application.DataModel.ExpirationStatus.Active == subscription.ExpirationStatus)
            {
                return System.Windows.Application.Current.Resources["CollectionColorBrush"];
            }

            throw new ArgumentOutOfRangeException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
