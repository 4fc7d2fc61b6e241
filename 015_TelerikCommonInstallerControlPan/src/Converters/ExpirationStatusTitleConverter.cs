/*
 * Maps an ExpirationStatus value to its display title for a one-way binding; ConvertBack always
 * throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    public class ExpirationStatusTitleConverter : IValueConverter
    {
        private const string AllTitle = "All";
        private const string ExpiringTitle = "Expiring";
        private const string ExpiredTitle = "Expired";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The 'as' cast yields null both for a null value and for any value that is not a
            // boxed ExpirationStatus, and both cases throw ArgumentException.
            var status = value as ExpirationStatus?;
            if (!status.HasValue)
            {
                throw new ArgumentException();
            }

            switch (status.Value)
            {
                case ExpirationStatus.All:
                    return AllTitle;
                case ExpirationStatus.Expiring:
                    return ExpiringTitle;
                case ExpirationStatus.Expired:
                    return ExpiredTitle;
                // Any number outside the three named members, such as a value cast from an int,
                // throws here instead of producing a title.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
