/*
 * Hides a collapsed error expander when it loads and makes it visible on the second half-second
 * timer tick, about one second later. An expander that is already expanded when it loads stays
 * visible and starts no timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Telerik.CommonInstaller.ControlPanel.Styles2.Controls
{
	/// <summary>
	/// Interaction logic for LoginError.xaml
	/// </summary>
	public partial class LoginError : Expander
	{
		private DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
		/// <summary>
		/// Counts timer ticks since load; the panel is revealed only when this reaches exactly 2.
		/// </summary>
		private int tickCount = 0;

		public LoginError()
		{
			this.InitializeComponent();
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			this.tickCount++;
			if (this.tickCount == 2)
			{
				this.Visibility = System.Windows.Visibility.Visible;
				this.timer.Stop();
			}
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (this.IsExpanded == false)
			{
				this.Visibility = System.Windows.Visibility.Collapsed;
				this.timer.Interval = new TimeSpan(0, 0, 0, 0, 500);
				this.tickCount = 0;
				this.timer.Tick -= this.OnTimerTick;
				this.timer.Tick += this.OnTimerTick;
				this.timer.Start();
			}
		}
	}
}
