/*
 * Turns a nullable LicenseType into a filter title for a one-way binding, treating a missing value
 * as the 'All' choice; ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    public class LicenseTypeTitleConverter : IValueConverter
    {
        private const string AllLicensesTitle = "All";
        private const string PurchaseLicenseTitle = "Purchased";
        private const string TrialLicenseTitle = "Trial";
        private const string FreeLicenseTitle = "Free";
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value, or an object of any other type, becomes null through the 'as' cast and
            // so maps to the 'All' title rather than failing.
            return GetTitle(value as LicenseType?);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static string GetTitle(LicenseType? data)
        {
            if (!data.HasValue)
            {
                return AllLicensesTitle;
            }

            switch (data.Value)
            {
                case LicenseType.Purchase:
                    return PurchaseLicenseTitle;
                case LicenseType.Trial:
                    return TrialLicenseTitle;
                case LicenseType.Free:
                    return FreeLicenseTitle;
                // An undefined enum value yields null, so the bound text ends up empty instead of
                // an exception being raised.
                default:
                    return null;
            }
        }
    }
}
