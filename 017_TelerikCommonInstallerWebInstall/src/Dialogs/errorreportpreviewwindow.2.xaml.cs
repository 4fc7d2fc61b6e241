using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    public partial class ErrorReportPreviewWindow : Window
    {
        public ErrorReportPreviewWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Use this instead of the bare constructor so the window gets its view model over the
        /// given error reports.
        /// </summary>
        public static ErrorReportPreviewWindow Create(IList<ProductInstallationErrorInfo> errorReports)
        {
            return new ErrorReportPreviewWindow() { DataContext = new ErrorReportPreviewWindowViewModel(errorReports) };
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
