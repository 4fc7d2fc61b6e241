/*
 * Turns a LicenseType into display text for binding. Convert casts the bound value, and
 * GetLicenseString returns "Purchased" or "Trials". Any other value throws
 * InvalidOperationException, and ConvertBack always throws, so bindings that use it must be
 * one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    /// <summary>
    /// Represents a value converter of a type of license to it's string representation.
    /// </summary>
    [ValueConversion(typeof(LicenseType), typeof(string))]
    public class ProductLicenseToStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts the type of license to its string representation.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A <see cref="string"/> which represents the license of the product.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-LicenseType value makes this cast throw rather than show empty text.
            var license = (LicenseType)value;
            return this.GetLicenseString(license);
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
            // Display text is never turned back into a LicenseType.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the license string.
        /// </summary>
        /// <param name="license">The license to return.</param>
        /// <returns>A <see cref="string"/> which matches the given <paramref name="license"/>.</returns>
        /// <exception cref="InvalidOperationException">
        /// Thrown when the value of the <paramref name="license"/> parameter doesn't match any existed <see cref="LicenseType"/> type.
        /// </exception>
        private string GetLicenseString(LicenseType license)
        {
            // The text is fixed and does not depend on the culture argument. Trial shows as
            // "Trials", in the plural, while Purchased shows as "Purchased".
            switch (license)
            {
                case LicenseType.Purchase:
                    return "Purchased";

                case LicenseType.Trial:
                    return "Trials";

                default:
                    // The message includes the unmatched value, which prints as a number when the
                    // enum doesn't define it.
                    throw new InvalidOperationException(string.Format("Value {0} did not match any LicenseType.", license));
            }
        }
    }
}
