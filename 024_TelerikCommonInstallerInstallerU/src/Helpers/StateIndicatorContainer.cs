/*
 * Defines a StateIndicator property that can be attached to any element for styles or triggers to
 * read; an element that never sets it reports StateIndicator.None.
 */
using System.Windows;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public class StateIndicatorContainer
    {
        public static readonly DependencyProperty StateIndicatorProperty =
           DependencyProperty.RegisterAttached(
                "StateIndicator",
                typeof(StateIndicator),
                typeof(StateIndicatorContainer),
                new PropertyMetadata(StateIndicator.None));

        public static StateIndicator GetStateIndicator(DependencyObject obj)
        {
            // The unboxing cast matches the type the property was registered with.
            return (StateIndicator)obj.GetValue(StateIndicatorProperty);
        }

        public static void SetStateIndicator(DependencyObject obj, StateIndicator value)
        {
            obj.SetValue(StateIndicatorProperty, value);
        }
    }
}
