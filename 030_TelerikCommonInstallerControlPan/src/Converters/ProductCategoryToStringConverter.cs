/*
 * Turns a product category into the heading text for its group: "Purchased" for Purchase and
 * "Trials" for Trial. Convert casts the bound value and GetCategoryString chooses the text. The
 * reverse conversion throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telerik.CommonInstaller.Application.DataModel.ControlPanel;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    [ValueConversion(typeof(ProductCategory), typeof(String))]
    public class ProductCategoryToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or one that is not a ProductCategory makes this cast throw, so the
            // binding source must supply a ProductCategory.
            ProductCategory category = (ProductCategory)value;

            return GetCategoryString(category);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private string GetCategoryString(ProductCategory category)
        {
            switch (category)
            {
                case ProductCategory.Purchase:
                    return "Purchased";
                case ProductCategory.Trial:
                    return "Trials";
            }
            throw new InvalidOperationException(string.Format("Value {0} did not match any ProductCategory.", category));
        }
    }
}
