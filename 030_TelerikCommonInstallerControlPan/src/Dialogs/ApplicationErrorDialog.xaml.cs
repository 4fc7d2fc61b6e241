/*
 * Window that shows an exception through its view model and can be closed either by a button or
 * through the IView interface.
 */
using System;
using System.Windows;
using System.Windows.Controls;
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
            this.InitializeComponent();
            this.DataContext = new ApplicationErrorDialogViewModel(e);
        }

        /// <summary>
        /// Moves keyboard focus onto the clicked button; sender is cast to Button, so the handler
        /// must be wired only to buttons or the cast throws.
        /// </summary>
        private void OnClick(object sender, RoutedEventArgs e)
        {
            ((Button)sender).Focus();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Explicit interface member, so code holding only an IView can close the window.
        /// </summary>
        void IView.Close()
        {
            this.Close();
        }
    }
}
