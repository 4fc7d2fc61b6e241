/*
 * Turns an available width into a drop-down width. The product part grows linearly from 420 to 600
 * as the input goes from 1366 to 1600, and Convert adds half the input plus 5 to it.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    internal class ProductDropDownWidthConverter : IValueConverter
    {
        private const double MinW = 1366;
        private const double MaxW = 1600;
        private const double MinWidth = 420;
        private const double MaxWidth = 600;
        private static readonly double widthDiff = MaxWidth - MinWidth;
        private static readonly double wDiff = MaxW - MinW;

        /// <summary>
        /// The value must be a boxed double. The steps reduce to w/2 + p + 5; for w = 1366, p =
        /// 420, the right column is 243, the left 546.5, and the result 1108.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var width = (double)value;
            var productWidth = this.CalculateProductWidth((double)value);
            var rightColWidth = width / 2 - 15 - 5 - productWidth;
            var newLeftColWidth = rightColWidth / 2 + 5 + productWidth;
            return newLeftColWidth * 2 + 15;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private double CalculateProductWidth(double value)
        {
            var width = (double)value;

            if (width < MinW)
            {
                return MinWidth;
            }
            else if (width >= MinW && width < MaxW)
            {
                double ratio = 0;
                // At w = 1483 the ratio is 117 / 234 = 0.5, giving 420 + 180 * 0.5 = 510.
                ratio = (width - MinW) / wDiff;
                return MinWidth + widthDiff * ratio;
            }
            else if (width >= MaxW)
            {
                return MaxWidth;
            }

            // Only reached for NaN, because every comparison with NaN is false.
            return 0;
        }
    }
}
