/*
 * Turns a bound pair of a product action and its category into the lowercase label shown on an
 * action button in a WPF multi-binding. Convert casts the two values and hands them to
 * GetActionString, which picks the label by the action's runtime type. Converting back is refused.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel.ControlPanel;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    [ValueConversion(typeof(ProductAction), typeof(string))]
    public class ProductActionButtonTextConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding must supply the action first and the category second, or these casts
            // throw.
            ProductAction action = (ProductAction)value[0];
            ProductCategory category = (ProductCategory)value[1];

            return GetActionString(action, category);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private string GetActionString(ProductAction action, ProductCategory category)
        {
            if (action is ProductBuyAction)
            {
                return "buy";
            }
            else if (action is ProductInstallAction)
            {
                // Only install actions depend on the category: a Trial product reads "try now" and
                // any other category reads "install".
                if (category == ProductCategory.Trial)
                {
                    return "try now";
                }
                else
                {
                    return "install";
                }
            }
            else if (action is ProductUpdateAction)
            {
                return "update";
            }
            else if (action is ProductRenewAction)
            {
                return "renew";
            }
            else if (action is ProductUninstallAction)
            {
                return "uninstall";
            }
            else if (action is ProductRepairAction)
            {
                return "repair";
            }

            // An action type outside the six checked above is an error here and gets no default
            // label.
            throw new InvalidOperationException("ProductAction type did not match any action button text.");
        }
    }
}
