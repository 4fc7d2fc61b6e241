/*
 * Chains a collection of value converters into a single one. Convert passes the value through them
 * in list order, and each output feeds the next converter. ConvertBack runs them from last to
 * first, so for A then B it undoes B before A. An empty collection returns the value unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Telerik.CommonInstaller.ControlPanel.Converters {
    [ContentProperty("Converters")]
    public class ComposingConverter : IValueConverter {
        private readonly Collection<IValueConverter> converters = new Collection<IValueConverter>();

        /// <summary>
        /// The property has no setter, and Content serialization stores the items, not the
        /// reference, so XAML fills the existing collection through ContentProperty.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Collection<IValueConverter> Converters {
            get { return converters; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            for(int i = 0; i < converters.Count; i++) {
                value = converters[i].Convert(value, targetType, parameter, culture);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            for(int i = converters.Count - 1; i >= 0; i--) {
                value = converters[i].ConvertBack(value, targetType, parameter, culture);
            }
            return value;
        }
    }
}
