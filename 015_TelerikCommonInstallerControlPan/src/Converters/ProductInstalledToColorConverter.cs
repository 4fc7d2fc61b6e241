/*
 * Chooses the color for a product entry: the application resource CollectionColorBrush when the
 * product is installed, otherwise a fixed hex color string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    public class ProductInstalledToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws for null or any non-bool value, so the binding source must
            // supply a bool.
            bool installed = (bool)value;

            if (installed)
            {
                return System.Windows.Application.Current.Resources["CollectionColorBrush"];
            }
            else
            {
                return "#C0C5CA";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
