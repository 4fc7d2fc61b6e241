/*
 * Window listing product installation error reports: Create builds it and binds a view model made
 * from the given list, and a close button dismisses it.
 */
namespace Telerik.CommonInstaller.ControlPanel.Dialogs
{
    using System.Collections.Generic;
    using System.Windows;

    using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
    using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

    /// <summary>
    /// Interaction logic for ErrorReportPreviewWindow.xaml
    /// </summary>
    public partial class ErrorReportPreviewWindow : Window
    {
        public ErrorReportPreviewWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Factory that sets the DataContext; the parameterless constructor on its own leaves the
        /// window without a view model.
        /// </summary>
        public static ErrorReportPreviewWindow Create(IList<ProductInstallationErrorInfo> errorReports)
        {
            var window = new ErrorReportPreviewWindow();
            var viewModel = new ErrorReportPreviewWindowViewModel(errorReports);
            window.DataContext = viewModel;
            return window;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
