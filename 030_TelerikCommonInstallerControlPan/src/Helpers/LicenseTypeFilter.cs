/*
 * Holds one licence type choice for a filter list together with an item count, and notifies
 * bindings when Count changes. License is fixed at construction and may be null.
 */
using System.ComponentModel;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
	public class LicenseTypeFilter : INotifyPropertyChanged
	{
		private int count;

		public LicenseTypeFilter(LicenseType? data)
		{
			this.License = data;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public int Count
		{
			get { return this.count; }
			set
			{
				// Equal values return early, so setting the same count raises no notification.
				if (this.count == value)
				{
					return;
				}

				this.count = value;
				this.RaisePropertyChanged("Count");
			}
		}

		public LicenseType? License { get; private set; }

		private void RaisePropertyChanged(string name)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
