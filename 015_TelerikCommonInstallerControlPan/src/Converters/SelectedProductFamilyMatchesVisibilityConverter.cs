/*
 * Shows an element only when the bound value equals the configured ProductFamily in ExpectedValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    internal class SelectedProductFamilyMatchesVisibilityConverter : IValueConverter
    {
        public Application.DataModel.ProductFamily? ExpectedValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as cast yields null for null or for any value that is not a boxed ProductFamily.
            // Such values show when ExpectedValue is also null and collapse otherwise.
            var selectedFamily = value as Application.DataModel.ProductFamily?;
            if (selectedFamily != this.ExpectedValue)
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
