/*
 * Picks a hex color string from a subscription's ExpirationStatus. A null or non-Subscription
 * input throws ArgumentException, and a status that matches none of the cases throws
 * ArgumentOutOfRangeException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.ControlPanel.Converters {
    public class SubscriptionExpirationColorConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var data = value as Subscription;
            if(data == null) {
                throw new ArgumentException();
            }

            // Expired.HasFlag(status) is true for any status whose bits all lie within Expired,
            // not only for Expired itself. Because it comes first, it takes such values ahead of
            // the exact Expiring and Active checks.
            if(ExpirationStatus.Expired.HasFlag(data.ExpirationStatus)) {
                return "#FF0000";
            }

            if(ExpirationStatus.Expiring == data.ExpirationStatus) {
                return "#E2951B";
            }

            if(ExpirationStatus.Active == data.ExpirationStatus) {
                return "#43A700";
            }

            throw new ArgumentOutOfRangeException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
