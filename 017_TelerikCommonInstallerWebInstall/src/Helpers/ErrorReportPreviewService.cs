/*
 * The shared error report preview service over the web installer's preview window.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;

namespace Telerik.CommonInstaller.WebInstaller.Helpers
{
    /// <summary>
    /// Only the building of the preview window is overridden; everything else comes from
    /// ErrorReportPreviewServiceBase.
    /// </summary>
    public class ErrorReportPreviewService : ErrorReportPreviewServiceBase
    {
        /// <summary>
        /// The owner window is passed to the base constructor unchanged.
        /// </summary>
        public ErrorReportPreviewService(Window owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The error reports are passed unchanged to the shared DialogFactory.Instance, so the web
        /// installer's own preview window is used.
        /// </summary>
        protected override Window CreateErrorReportPreviewWindow(IList<ProductInstallationErrorInfo> errorReports)
        {
            return DialogFactory.Instance.CreateErrorReportPreviewWindow(errorReports);
        }
    }
}
