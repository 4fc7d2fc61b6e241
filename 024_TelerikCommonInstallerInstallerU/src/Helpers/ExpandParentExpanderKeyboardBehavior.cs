/*
 * Attached behavior that lets keyboard users drive the nearest Expander above an element. When
 * ExpandParentExpander is set to true, PreviewKeyDown on the element collapses that Expander on
 * Left, expands it on Right and toggles it on Space. These three keys are marked handled so the
 * element does not also process them, and other keys pass through.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
	public static class ExpandParentExpanderKeyboardBehavior
	{
		public static readonly DependencyProperty ExpandParentExpanderProperty =
			DependencyProperty.RegisterAttached
			(
				"ExpandParentExpander",
				typeof(bool),
				typeof(ExpandParentExpanderKeyboardBehavior),
				new PropertyMetadata(new PropertyChangedCallback(PreviewKeyDownCallback))
			);

		private static readonly RoutedEvent PreviewKeyDownEvent = UIElement.PreviewKeyDownEvent;

		public static bool GetExpandParentExpander(DependencyObject obj)
		{
			return (bool)obj.GetValue(ExpandParentExpanderProperty);
		}

		public static void SetExpandParentExpander(DependencyObject obj, bool value)
		{
			obj.SetValue(ExpandParentExpanderProperty, value);
		}

		private static void PreviewKeyDownCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var userControl = obj as UIElement;
			if (userControl != null)
			{
				// The old handler is removed before any new one is added, so setting the property
				// again never attaches the handler twice, and setting it to false leaves it
				// detached.
				if (args.OldValue != null)
				{
					userControl.RemoveHandler(PreviewKeyDownEvent, new RoutedEventHandler(PreviewKeyDownEventHandler));
				}
				if (args.NewValue != null && (bool)args.NewValue)
				{
					userControl.AddHandler(PreviewKeyDownEvent, new RoutedEventHandler(PreviewKeyDownEventHandler));
				}
			}
		}

		private static void PreviewKeyDownEventHandler(object sender, RoutedEventArgs e)
		{
			var key = ((KeyEventArgs)e).Key;
			switch (key)
			{
				case Key.Space:
				case Key.Left:
				case Key.Right:
					e.Handled = true;
					// The search starts at the element's visual parent, so the element itself is
					// never taken even if it is an Expander.
					var parentExpander = ((UIElement)sender).GetVisualParent<Expander>();
					switch (key)
					{
						case Key.Left:
							parentExpander.IsExpanded = false;
							break;
						case Key.Right:
							parentExpander.IsExpanded = true;
							break;
						case Key.Space:
							parentExpander.IsExpanded = !parentExpander.IsExpanded;
							break;
					}
					break;
			}
		}
	}
}
