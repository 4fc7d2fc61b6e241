/*
 * Binds an enum value to a boolean, such as a radio button's IsChecked. Convert reports whether
 * the bound value has the parameter's flag set. ConvertBack writes the parameter back only when
 * the control turns true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            var val = (Enum)value;
            var param = (Enum)parameter;

            return val.HasFlag(param);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.Equals(true))
            {
                return parameter;
            }

            // Unchecking leaves the source as it is, so among radio buttons only the newly checked
            // one writes its value.
            return Binding.DoNothing;
        }
    }
}
