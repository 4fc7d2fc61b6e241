/*
 * Maps a RenewalState to a number for a slider position. It returns null for a null or
 * non-RenewalState input and throws NotSupportedException for any other state. ConvertBack always
 * throws, so the binding must be one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;

using Telerik.CommonInstaller.Application.ControlPanel.DataModel;

namespace Telerik.CommonInstaller.ControlPanel.Converters
{
    public class RenewalStateTimeSliderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as-cast to a nullable turns a missing or wrong-typed value into null instead of
            // an exception.
            var renewalState = value as RenewalState?;

            if (renewalState == null)
            {
                return null;
            }

            var render = (RenewalState)value;
            // The positions rise from BelowFirstLevel to Wild to RangedOutside in equal steps of
            // about 33.33.
            switch (render)
            {
                case RenewalState.BelowFirstLevel:
                    return 16.666666666666664;

                case RenewalState.Wild:
                    return 50.0;

                case RenewalState.RangedOutside:
                    return 83.333333333333329;

                default:
                    throw new System.NotSupportedException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
