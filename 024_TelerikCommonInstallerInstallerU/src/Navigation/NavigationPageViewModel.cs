/*
 * Base view model for a navigation page. The page is named UnknownPage with number 0 until a
 * subclass sets them. It raises Navigated and MinimizeRequested for the controller and offers
 * hooks the controller calls on arrival and while the next page loads. It can also show a
 * next-button hint for a few seconds.
 */
using System;
using System.Timers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Navigation
{
	public class NavigationPageViewModel : ViewModelBase
	{
		public NavigationPageViewModel()
		{
			this.PageName = "UnknownPage";
			this.PageNumber = 0;
		}

		public virtual event EventHandler<NavigationEventArgsBase> Navigated;

		public event EventHandler MinimizeRequested;

		public virtual string PageName { get; protected set; }

		public int PageNumber { get; protected set; }

		private bool tooltipHintVisible;
		public bool TooltipHintVisible
		{
			get
			{
				return this.tooltipHintVisible;
			}

			set
			{
				if (this.tooltipHintVisible == value)
					return;

				this.tooltipHintVisible = value;
				RaisePropertyChanged(nameof(this.TooltipHintVisible));
			}
		}

		public void RequestMinimize()
		{
			if (this.MinimizeRequested != null)
			{
				this.MinimizeRequested(this, new EventArgs());
			}
		}

		public virtual void OnNavigated()
		{
		}

		public virtual void SetNavigationPending(bool navigationPending)
		{
		}

		/// <summary>
		/// Derived pages call this to ask the controller to move on, and with no subscriber nothing
		/// happens.
		/// </summary>
		protected virtual void Navigate(NavigationEventArgsBase eventArgs)
		{
			if (this.Navigated != null)
			{
				this.Navigated(this, eventArgs);
			}
		}

		protected void ShowNextButtonHintAsync()
		{
			// The work runs asynchronously through the delegate's BeginInvoke, and the timer
			// raises Elapsed on a pool thread. The 3500 ms interval keeps the hint visible for 3.5
			// seconds.
			new Action(() =>
			{
				// Only once
				if (this.TooltipHintVisible)
				{
					return;
				}

				this.TooltipHintVisible = true;
				var tooltipTimer = new Timer();
				tooltipTimer.Interval = 3500;
				tooltipTimer.Elapsed += (o, _) =>
				{
					tooltipTimer.Stop();
					this.TooltipHintVisible = false;
				};

				tooltipTimer.Start();

			}).BeginInvoke(null, null);
		}
	}
}
