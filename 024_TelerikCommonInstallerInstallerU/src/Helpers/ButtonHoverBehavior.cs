/*
 * Attached behavior that executes an ICommand once the pointer has stayed over an element for one
 * second. Setting MouseEnterCommand attaches MouseEnter and MouseLeave handlers to the element.
 * Entering starts a one-second DispatcherTimer whose first tick stops it and runs the command read
 * back from the element, and leaving disables the timer. The timer and the property used for that
 * read are held in static fields, so all elements using the behavior share them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
	public class ButtonHoverBehavior
	{
		public static readonly DependencyProperty MouseEnterCommandProperty =
			DependencyProperty.RegisterAttached
			(
				"MouseEnterCommand",
				typeof(ICommand),
				typeof(ButtonHoverBehavior),
				new PropertyMetadata(MouseEnterCallBack)
			);

		private static readonly RoutedEvent MouseEnterEvent = UIElement.MouseEnterEvent;
		private static readonly RoutedEvent MouseLeaveEvent = UIElement.MouseLeaveEvent;

		private static DependencyProperty property;
		private static DispatcherTimer timer;

		public static void SetMouseEnterCommand(UIElement obj, ICommand value)
		{
			obj.SetValue(MouseEnterCommandProperty, value);
		}

		public static ICommand GetMouseEnterCommand(UIElement obj)
		{
			return (ICommand)obj.GetValue(MouseEnterCommandProperty);
		}

		private static void MouseEnterCallBack(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var userControl = obj as UIElement;
			// Kept so CallCommand can read the command back from whichever element raised the
			// hover.
			property = args.Property;

			if(userControl != null)
			{
				// Handlers from a previous command are removed before new ones are added, so
				// replacing the command does not double them and clearing it to null leaves none.
				if(args.OldValue != null)
				{
					userControl.RemoveHandler(MouseEnterEvent, new RoutedEventHandler(MouseEnterEventHandler));
					userControl.RemoveHandler(MouseLeaveEvent, new RoutedEventHandler(MouseLeaveEventHandler));
				}

				if(args.NewValue != null)
				{
					userControl.AddHandler(MouseEnterEvent, new RoutedEventHandler(MouseEnterEventHandler));
					userControl.AddHandler(MouseLeaveEvent, new RoutedEventHandler(MouseLeaveEventHandler));
				}
			}
		}

		private static void MouseEnterEventHandler(object sender, RoutedEventArgs e)
		{
			// Code for command fires when the timer ticks
			timer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher.CurrentDispatcher)
			{
				Interval = new TimeSpan(0, 0, 1)
			};

			timer.Tick += (o, a) =>
				{
					// Call Command when hover duration is met
					((DispatcherTimer)o).Stop();
					// Stopping the timer first means a single hover executes the command at most
					// once, with a null parameter.
					CallCommand(sender);
				};

			timer.Start();
		}

		private static void MouseLeaveEventHandler(object sender, RoutedEventArgs e)
		{
			if(timer != null)
			{
				timer.IsEnabled = false;
			}
		}

		private static void CallCommand(object sender)
		{
			var depObj = sender as DependencyObject;

			if(depObj != null)
			{
				var command = depObj.GetValue(property) as ICommand;
				if(command != null)
				{
					command.Execute(null);
				}
			}
		}
	}
}
