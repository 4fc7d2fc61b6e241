/*
 * One-way WPF converter that upper-cases strings; ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public class ToUpperConverter : IValueConverter
    {
        /// <summary>
        /// Null passes through as null; a target type other than string or object, or a non-string
        /// value, throws. ToUpper uses the thread's current culture, not the culture argument; for
        /// example, "abc" gives "ABC".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (targetType != typeof(string) && targetType != typeof(object))
            {
                throw new InvalidOperationException("The target must be a string");
            }

            if (!(value is string))
            {
                throw new InvalidOperationException("The value must be a string");
            }
            
            return ((string)value).ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
