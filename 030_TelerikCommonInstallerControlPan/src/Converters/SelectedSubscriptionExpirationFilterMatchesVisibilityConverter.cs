/*
 * Shows an element when the bound filter's Status contains all of ExpectedValue's flag bits,
 * tested with HasFlag. A null or non-SubscriptionExpirationFilter value collapses it. Conversion
 * goes one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.ControlPanel.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.Converters {
    public class SelectedSubscriptionExpirationFilterMatchesVisibilityConverter : IValueConverter {
        public ExpirationStatus ExpectedValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var data = value as SubscriptionExpirationFilter;
            if(data == null || !data.Status.HasFlag(ExpectedValue)) {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
