/*
 * Inverts visibility in one direction: Visible becomes Collapsed, while Hidden and Collapsed both
 * become Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public class VisibilityToOpositeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((Visibility)value == Visibility.Visible)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // No conversion back exists, so a two-way binding through this converter throws when
            // it writes to the source.
            throw new System.NotImplementedException();
        }
    }
}
