/*
 * Keeps a set of install location fields in step with a directory browser: every field's
 * InstallLocation is set to the browser's BrowsedLocation at construction and again each time the
 * browser reports that BrowsedLocation changed, while changes to its other properties are ignored.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
	public class InstallLocationFieldViewModel : ViewModelBase
	{
		private readonly IEnumerable<InstallLocationField> fields;

		public InstallLocationFieldViewModel(IEnumerable<InstallLocationField> fields, string initialFolder)
		{
			this.fields = fields;
			this.DirectoryBrowserViewModel = new DirectoryBrowserViewModel { BrowsedLocation = initialFolder };
			this.DirectoryBrowserViewModel.PropertyChanged += this.HandleBrowsedLocationChanged;

			// Needed because the initial folder was assigned before the handler was attached, so
			// no change event carried that first value into the fields.
			this.UpdateFields();
		}

		public DirectoryBrowserViewModel DirectoryBrowserViewModel { get; private set; }

		protected void UpdateFields()
		{
			foreach (var field in this.fields)
			{
				field.InstallLocation = this.DirectoryBrowserViewModel.BrowsedLocation;
			}
		}

		private void HandleBrowsedLocationChanged(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName != "BrowsedLocation")
			{
				return;
			}

			this.UpdateFields();
		}
	}
}
