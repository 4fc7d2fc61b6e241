/*
 * Shows an element when the bound SubscriptionExpirationFilter's Status includes the ExpectedValue
 * flags.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    public class SelectedSubscriptionExpirationFilterMatchesVisibilityConverter : IValueConverter
    {
        public Application.DataModel.ExpirationStatus ExpectedValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var selectedFilter = value as Helpers.SubscriptionExpirationFilter;
            if (selectedFilter == null ||
                !selectedFilter.Status.HasFlag(this.ExpectedValue))
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
