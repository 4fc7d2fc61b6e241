/*
 * Value converter for XAML bindings that shows a bound string value in upper case; it works in one
 * direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Telerik.CommonInstaller.WebInstaller.Helpers
{
    class UpperCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((string)value).ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back always throws, so bindings that use this converter must not write
            // values back to their source.
            throw new NotSupportedException();
        }
    }
}
