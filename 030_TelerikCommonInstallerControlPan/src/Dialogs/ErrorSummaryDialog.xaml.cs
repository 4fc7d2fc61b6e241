/*
 * Window for the error summary whose DataContext is assigned by ErrorSummaryDialogService; the
 * view model receives this window as its IView and can close it that way.
 */
using System.Windows.Controls;
using Telerik.CommonInstaller.ControlPanel.Dialogs.Interfaces;
using Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    using System.Windows;

    using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
    using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;

    /// <summary>
    /// Interaction logic for ErrorSummaryDialog.xaml
    /// </summary>
    public partial class ErrorSummaryDialog : Window, IView
    {            
        public ErrorSummaryDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Forwards to Window.Close, so closing through the interface behaves the same as any other
        /// close of the window.
        /// </summary>
        void IView.Close()
        {
            this.Close();
        }
    }
}
