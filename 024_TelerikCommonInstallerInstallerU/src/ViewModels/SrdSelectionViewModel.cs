/*
 * Holds a single yes-or-no choice for binding and writes it into a selection field as the text Yes
 * or No when UpdateField is called.
 */
using Telerik.CommonInstaller.Application.DataModel.Fields;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
	public class SrdSelectionViewModel : ViewModelBase
	{
		private readonly SelectionField selectionField;

		private bool dotNetSrdSelection;

		public SrdSelectionViewModel(SelectionField selectionField, bool dotNetSrdSelection)
		{
			this.selectionField = selectionField;

			this.DotNetSrdSelection = dotNetSrdSelection;
		}

		public bool DotNetSrdSelection
		{
			get { return dotNetSrdSelection; }
			set
			{
			    if (dotNetSrdSelection == value)
			    {
			        return;
			    }

				dotNetSrdSelection = value;
				this.RaisePropertyChanged(nameof(this.DotNetSrdSelection));
			}
		}

		public void UpdateField()
		{
			// True writes Yes and false writes No; the field keeps its old value until this runs.
			this.selectionField.Value = this.DotNetSrdSelection ? "Yes" : "No";
		}
	}
}
