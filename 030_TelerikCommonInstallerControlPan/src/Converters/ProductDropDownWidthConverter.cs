using System;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    using System.Globalization;
    using System.Windows.Data;

    internal class ProductDropDownWidthConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var windowWidth = (double)value;
            var productWidth = this.CalculateProductWidth((double)value);

            var requiredSpacing = (windowWidth / 2 - 15 - 5 /* scroller width*/);
            var leftMargin = (requiredSpacing - productWidth) / 2 + 5;
            var doubleSidedMarginsCompensation = (leftMargin + productWidth) * 2;
            return doubleSidedMarginsCompensation + 15;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private double CalculateProductWidth(double value)
        {
            var windowWidth = value;

            const double smallWindow = 1366;
            const double maxWindow = 1600;
            var windowDifference = maxWindow - smallWindow;

            const double minproductWidth = 420;
            const double maxproductWidth = 600;
            var productWidthDifference = maxproductWidth - minproductWidth;

            if (windowWidth < smallWindow)
            {
                return minproductWidth;
            }

            if (windowWidth >= smallWindow && windowWidth < maxWindow)
            {
                var scale = 0.0;
                scale = (windowWidth - smallWindow) / windowDifference;
                return minproductWidth + productWidthDifference * scale;
            }

            if (windowWidth >= maxWindow)
            {
                return maxproductWidth;
            }

            return 0.0;
        }
    }
}
