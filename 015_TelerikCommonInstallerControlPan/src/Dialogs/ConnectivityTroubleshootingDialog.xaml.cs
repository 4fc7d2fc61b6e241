/*
 * Troubleshooting dialog that shows a title, an optional message and an optional url through a
 * view model the markup binds to. The two shorter constructors pass null for the parts they lack,
 * and the result starts as Cancel.
 */
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
	/// <summary>
	/// Interaction logic for ConnectivityTroubleshootingDialog.xaml
	/// </summary>
	public partial class ConnectivityTroubleshootingDialog : DialogBase
	{
		public ConnectivityTroubleshootingDialog(string title)
			: this(title, null, null)
		{
		}

		public ConnectivityTroubleshootingDialog(string title, string message)
			: this(title, message, null)
		{
		}

		public ConnectivityTroubleshootingDialog(string title, string message, string url)
		{
			InitializeComponent();

			this.DataContext = new ConnectivityTroubleshootingDialogViewModel(title, message, url, this);
			// Until a choice replaces it, the dialog reports Cancel.
			this.DialogResult = DialogOption.Cancel;
		}

		public override DialogOption DialogResult { get; set; }

		/// <summary>
		/// Gives keyboard focus to the button that raised the click.
		/// </summary>
		private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			((Button)sender).Focus();
		}
	}
}
