/*
 * Turns a LicenseType into a sort position for binding, placing Purchased (0) before Trial (1).
 * Convert casts the bound value and passes it to GetLicenseOrder. Any other license value throws
 * InvalidOperationException, and ConvertBack always throws, so the converter works one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Telerik.CommonInstaller.Application.DataModel;
using System.Globalization;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    /// <summary>
    /// Represents a converter of a <see cref="LicenseType"/> to its order in a certain list.
    /// </summary>
    [ValueConversion(typeof(LicenseType), typeof(int))]
    public class LicenseTypeToOrderConverter : IValueConverter
    {
        /// <summary>
        /// Converts the type of license to order number.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>An <see cref="int"/> representing the order number for the corresponding <see cref="LicenseType"/></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This direct cast throws if the binding supplies null or a value of another type, so
            // the source must be a LicenseType.
            var license = (LicenseType)value;
            return this.GetLicenseOrder(license);
        }

        /// <summary>
        /// Default convert back method.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <exception cref="NotSupportedException">Always thrown.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding must be OneWay or OneTime, since a TwoWay binding would reach this throw
            // when the target changes.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the license order in a list.
        /// </summary>
        /// <param name="license">The license to return.</param>
        /// <returns>An <see cref="int"/> representing the order number in a 
        ///          certain list in which the given <paramref name="license"/>
        ///          is an item.</returns>
        /// <exception cref="InvalidOperationException">
        /// Thrown when the value of the <paramref name="license"/> parameter doesn't match any existed <see cref="LicenseType"/> type.
        /// </exception>
        private int GetLicenseOrder(LicenseType license)
        {
            // Only two license types are mapped, so any new LicenseType value needs a case here or
            // binding to it throws. A list sorted by this value shows all Purchased items ahead of
            // Trial ones.
            switch (license)
            {
                case LicenseType.Purchase:
                    return 0;

                case LicenseType.Trial:
                    return 1;

                default:
                    // The message shows the unmatched value through its ToString, which prints a
                    // number for a value the enum doesn't define.
                    throw new InvalidOperationException(string.Format("Value {0} did not match any LicenseType.", license));
            }
        }
    }
}
