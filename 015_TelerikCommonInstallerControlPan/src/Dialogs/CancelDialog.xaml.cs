/*
 * Cancel-confirmation dialog whose result starts as No. The view model is given the dialog itself.
 */
using System.Windows;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
	/// <summary>
	/// Interaction logic for CancelDialog.xaml
	/// </summary>
	public partial class CancelDialog : DialogBase
	{
		public CancelDialog()
		{
			InitializeComponent();
			// Set before the view model is built, so a dialog closed without any choice reports
			// No.
			this.DialogResult = DialogOption.No;
			this.DataContext = new CancelDialogViewModel(this);
		}

		public override DialogOption DialogResult { get; set; }
	}
}
