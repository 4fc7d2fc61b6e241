/*
 * Attached properties that give a ScrollViewer settable horizontal and vertical offsets.
 * ScrollViewer's own offset properties are read-only, so setting or animating these forwards each
 * new value to ScrollToHorizontalOffset or ScrollToVerticalOffset. GestureScrollViewer uses the
 * vertical one to move its content.
 */
using System.Windows;
using System.Windows.Controls; 

namespace Telerik.CommonInstaller.ControlPanel.Styles.Controls.AnimationScrollViewerOffset
{
    using System.Windows;
    using System.Windows.Controls;

    public class ScrollViewerUtilities
    {
        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.RegisterAttached("HorizontalOffset", typeof(double), typeof(ScrollViewerUtilities), new FrameworkPropertyMetadata(0.0, OnHorizontalOffsetChanged));

        public static double GetHorizontalOffset(DependencyObject d)
        {
            return (double)d.GetValue(HorizontalOffsetProperty);
        }

        public static void SetHorizontalOffset(DependencyObject d, double value)
        {
            d.SetValue(HorizontalOffsetProperty, value);
        }

        /// <summary>
        /// Runs only when the stored value changes, so repeating the same value scrolls once.
        /// Attaching the property to anything other than a ScrollViewer makes the cast throw.
        /// </summary>
        private static void OnHorizontalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)d;

            scrollViewer.ScrollToHorizontalOffset((double)e.NewValue);
        }

        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.RegisterAttached("VerticalOffset", typeof(double), typeof(ScrollViewerUtilities), new FrameworkPropertyMetadata(0.0, OnVerticalOffsetChanged));

        public static double GetVerticalOffset(DependencyObject d)
        {
            return (double)d.GetValue(VerticalOffsetProperty);
        }

        public static void SetVerticalOffset(DependencyObject d, double value)
        {
            d.SetValue(VerticalOffsetProperty, value);
        }

        /// <summary>
        /// Same forwarding for the vertical axis. The stored value is not clamped, so it can differ
        /// from the viewer's actual VerticalOffset, which the ScrollViewer keeps within its
        /// scrollable range.
        /// </summary>
        private static void OnVerticalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)d;

            scrollViewer.ScrollToVerticalOffset((double)e.NewValue);
        }
    }
}
