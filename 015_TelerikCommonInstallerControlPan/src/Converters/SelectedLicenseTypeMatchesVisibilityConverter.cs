/*
 * Shows an element only when the bound LicenseTypeFilter's License equals ExpectedValue, and
 * collapses it otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    public class SelectedLicenseTypeMatchesVisibilityConverter : IValueConverter
    {
        public Application.DataModel.LicenseType? ExpectedValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var selectedFilter = value as Helpers.LicenseTypeFilter;
            // A null or non-LicenseTypeFilter value collapses. With ExpectedValue left null, the
            // element shows only when License also compares equal to null.
            if (selectedFilter == null ||
                selectedFilter.License != this.ExpectedValue)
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
