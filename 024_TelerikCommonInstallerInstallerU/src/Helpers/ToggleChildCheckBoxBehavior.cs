/*
 * Attached behaviour that lets the Space key toggle a check box nested inside an element. Setting
 * the property to true hooks PreviewKeyDown on the element. Each change unhooks the handler first,
 * so setting it to true twice does not add it twice. The handler consumes Space, finds the child
 * CheckBox through FindChildByType and flips it if it is enabled.
 */
using System.Windows;
using System.Windows.Input;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public static class ToggleChildCheckBoxBehavior
    {
        public static readonly DependencyProperty ToggleChildCheckBoxProperty =
            DependencyProperty.RegisterAttached(
                "ToggleChildCheckBox",
                typeof(bool),
                typeof(ToggleChildCheckBoxBehavior),
                new PropertyMetadata(
                    new PropertyChangedCallback(PreviewKeyDownCallback)));

        public static bool GetToggleChildCheckBox(DependencyObject obj)
        {
            return (bool)obj.GetValue(ToggleChildCheckBoxProperty);
        }

        public static void SetToggleChildCheckBox(DependencyObject obj, bool value)
        {
            obj.SetValue(ToggleChildCheckBoxProperty, value);
        }

        /// <summary>
        /// RemoveHandler matches the new delegate to the earlier one because both wrap the same
        /// static method; removing a handler that was never added does nothing.
        /// </summary>
        private static void PreviewKeyDownCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var uie = obj as UIElement;

            if (uie != null)
            {
                if (args.OldValue != null)
                {
                    uie.RemoveHandler(UIElement.PreviewKeyDownEvent, new RoutedEventHandler(PreviewKeyDownEventHandler));
                }

                if (args.NewValue != null && (bool)args.NewValue)
                {
                    uie.AddHandler(UIElement.PreviewKeyDownEvent, new RoutedEventHandler(PreviewKeyDownEventHandler));
                }
            }
        }

        /// <summary>
        /// Runs in the tunnelling preview phase, so Space is consumed before the focused element
        /// handles it.
        /// </summary>
        private static void PreviewKeyDownEventHandler(object sender, RoutedEventArgs e)
        {
            if (((KeyEventArgs)e).Key != Key.Space)
            {
                return;
            }

            e.Handled = true;

            var checkBox = (sender as UIElement).FindChildByType<System.Windows.Controls.CheckBox>();

            if (checkBox.IsEnabled)
            {
                // IsChecked is bool?, and negating null gives null, so an indeterminate
                // three-state box stays indeterminate.
                checkBox.IsChecked = !checkBox.IsChecked;
            }
        }
    }
}
