/*
 * Turns an ExpirationStatus into a filter title: All, Expiring or Expired. Conversion goes one way
 * only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.ControlPanel.Converters {
    public class ExpirationStatusTitleConverter : IValueConverter {
        private const string AllTitle = "All";
        private const string ExpiringTitle = "Expiring";
        private const string ExpiredTitle = "Expired";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The as-cast gives null for both a null input and a value of another type, and either
            // case throws ArgumentException.
            var data = value as ExpirationStatus?;
            if(data == null) {
                throw new ArgumentException();
            }

            if(data.Value == ExpirationStatus.All) {
                return AllTitle;
            }

            if(data.Value == ExpirationStatus.Expiring) {
                return ExpiringTitle;
            }

            if(data.Value == ExpirationStatus.Expired) {
                return ExpiredTitle;
            }

            // Any other status, such as Active or a value that is not exactly one of the three,
            // throws.
            throw new ArgumentOutOfRangeException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
