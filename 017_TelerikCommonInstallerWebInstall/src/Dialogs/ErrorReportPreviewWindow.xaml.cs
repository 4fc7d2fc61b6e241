/*
 * Window that previews product installation error reports. Create wraps the list in a view model
 * used as DataContext, and the only button closes the window. The view model gets no reference to
 * the window.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Dialogs
{
    /// <summary>
    /// Interaction logic for ErrorReportPreviewWindow.xaml
    /// </summary>
    public partial class ErrorReportPreviewWindow : Window
    {
        public ErrorReportPreviewWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this sets the DataContext the window's bindings
        /// need.
        /// </summary>
        public static ErrorReportPreviewWindow Create(IList<ProductInstallationErrorInfo> errorReports)
        {
            return new ErrorReportPreviewWindow { DataContext = new ErrorReportPreviewWindowViewModel(errorReports) };
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
