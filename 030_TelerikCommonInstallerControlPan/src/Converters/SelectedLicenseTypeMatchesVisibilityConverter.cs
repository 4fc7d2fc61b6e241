/*
 * Shows a bound element only when the bound LicenseTypeFilter's licence equals ExpectedValue, and
 * collapses it otherwise. The conversion works one way only.
 */
namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using Telerik.CommonInstaller.Application.DataModel;
    using Telerik.CommonInstaller.ControlPanel.Helpers;

    public class SelectedLicenseTypeMatchesVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Nullable: if left null, only a filter whose License is also null shows, because the
        /// lifted != treats two nulls as equal.
        /// </summary>
        public LicenseType? ExpectedValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) 
        {
            var licenseTypeFilter = value as LicenseTypeFilter;
            // A null value, or one that is not a LicenseTypeFilter, also collapses the element.
            if (licenseTypeFilter == null || licenseTypeFilter.License != this.ExpectedValue)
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
