/*
 * Chains several value converters into one. Convert passes each converter's output to the next in
 * collection order, and ConvertBack walks the list in reverse so the last step is undone first.
 * Every step gets the same final targetType, parameter and culture. With an empty list both
 * directions return the input unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Markup;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    /// <summary>
    /// ContentProperty lets converters be written as direct XAML children. They are added to the
    /// collection exposed below, whose reference never changes.
    /// </summary>
    [ContentProperty("Converters")]
    public class ComposingConverter : IValueConverter
    {
        private readonly Collection<IValueConverter> converters = new Collection<IValueConverter>();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Collection<IValueConverter> Converters
        {
            get
            {
                return this.converters;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            for (int i = 0; i < this.converters.Count; i++)
            {
                value = this.converters[i].Convert(value, targetType, parameter, culture);
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            for (int i = this.converters.Count - 1; i >= 0; i--)
            {
                value = this.converters[i].ConvertBack(value, targetType, parameter, culture);
            }

            return value;
        }
    }
}
