/*
 * Generic message dialog that shows a title, a message and a caller-chosen list of options. The
 * second constructor also shows an exception message and details. Both constructors set the result
 * to No before creating the view model, which receives the dialog itself.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
	/// <summary>
	/// Interaction logic for InstallerDialog.xaml
	/// </summary>
	public partial class InstallerDialog : DialogBase
	{
		public InstallerDialog(string title, string message, IList<DialogOption> options)
		{
			InitializeComponent();
			// No is what the caller gets if the dialog closes before any option sets the result.
			this.DialogResult = DialogOption.No;

			this.DataContext = new InstallerDialogViewModel(title, message, options, this);
		}

		public InstallerDialog(string title, string message, string exceptionMessage, string exceptionDetails, IList<DialogOption> options)
		{
			InitializeComponent();
			this.DialogResult = DialogOption.No;

			this.DataContext = new InstallerDialogViewModel(title, message, exceptionMessage, exceptionDetails, options, this);
		}

		public override DialogOption DialogResult { get; set; }
	}
}
