/*
 * Shows an error window for an exception. The constructor loads the markup and hands the exception
 * to a view model that becomes the DataContext. One click handler gives focus to the clicked
 * button, and the other closes the window.
 */
using System;
using System.Windows;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
	/// <summary>
	/// Interaction logic for ApplicationErrorDialog.xaml
	/// </summary>
	public partial class ApplicationErrorDialog : Window, IView
	{
		public ApplicationErrorDialog(Exception e)
		{
			InitializeComponent();
			this.DataContext = new ApplicationErrorDialogViewModel(e);
		}

		private void OnClick(object sender, RoutedEventArgs e)
		{
			((System.Windows.Controls.Button)sender).Focus();
		}

		private void Close_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
