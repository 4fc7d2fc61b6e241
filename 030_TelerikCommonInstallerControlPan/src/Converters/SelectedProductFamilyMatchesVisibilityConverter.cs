/*
 * Shows an element only when the bound ProductFamily equals ExpectedValue. Object.Equals on the
 * two nullables means a null or non-ProductFamily input is Visible when ExpectedValue is unset,
 * and Collapsed otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.ControlPanel.Converters {
    class SelectedProductFamilyMatchesVisibilityConverter : IValueConverter {
        public ProductFamily? ExpectedValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var data = value as ProductFamily?;
            if(!Equals(data, ExpectedValue)) {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
