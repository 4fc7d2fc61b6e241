/*
 * Shows the program's preview of the error reports that would be sent, over the owner.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService
{
    /// <summary>
    /// A subclass supplies only the window for the list of error reports. Owning, centring and
    /// modal display are done here.
    /// </summary>
    public abstract class ErrorReportPreviewServiceBase : DialogServiceBase, IErrorReportDialogService
    {
        protected ErrorReportPreviewServiceBase(Window owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The list is handed to the window factory as received. Whether an empty list is
        /// acceptable is up to the subclass.
        /// </summary>
        public void ShowErrorReportPreview(IList<ProductInstallationErrorInfo> errorReports)
        {
            var window = this.CreateErrorReportPreviewWindow(errorReports);
            // Sets owner and placement before the window appears, which WPF requires for centring
            // on the owner.
            this.InitializeWindow(window);
            window.ShowDialog();
        }

        /// <summary>
        /// Should return a window that has not been shown yet.
        /// </summary>
        protected abstract Window CreateErrorReportPreviewWindow(IList<ProductInstallationErrorInfo> errorReports);
    }
}
