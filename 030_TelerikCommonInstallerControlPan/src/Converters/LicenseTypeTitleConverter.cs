/*
 * Turns an optional LicenseType into a filter title. Null means All, Perpetual maps to Purchased,
 * Trial to Trial and Free to Free. Conversion goes one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.ControlPanel.Converters {
    public class LicenseTypeTitleConverter : IValueConverter {
        private const string AllLicensesTitle = "All";
        private const string PurchaseLicenseTitle = "Purchased";
        private const string TrialLicenseTitle = "Trial";
        private const string FreeLicenseTitle = "Free";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The as-cast turns a value of another type into null, so it also shows All.
            return GetTitle(value as LicenseType?);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }

        private static string GetTitle(LicenseType? data) {
            if(data == null) {
                return AllLicensesTitle;
            }

            switch(data.Value) {
                case LicenseType.Perpetual:
                    return PurchaseLicenseTitle;
                case LicenseType.Trial:
                    return TrialLicenseTitle;
                case LicenseType.Free:
                    return FreeLicenseTitle;
            }

            // An unlisted LicenseType returns null rather than throwing.
            return null;
        }
    }
}
