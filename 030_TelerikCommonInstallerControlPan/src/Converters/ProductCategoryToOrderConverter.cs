/*
 * Converts a product category into a sort key so that purchased products come before trials:
 * Purchase maps to 0 and Trial to 1. Convert casts the single bound value and GetCategoryOrder
 * picks the number. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telerik.CommonInstaller.Application.DataModel.ControlPanel;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    [ValueConversion(typeof(ProductCategory), typeof(Int32))]
    public class ProductCategoryToOrderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ProductCategory category = (ProductCategory)value;

            return GetCategoryOrder(category);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private int GetCategoryOrder(ProductCategory category)
        {
            switch (category)
            {
                case ProductCategory.Purchase:
                    return 0;
                case ProductCategory.Trial:
                    return 1;
            }
            // Any other category value, such as an undefined enum number cast in, throws instead
            // of getting an order.
            throw new InvalidOperationException(string.Format("Value {0} did not match any ProductCategory.", category));
        }
    }
}
