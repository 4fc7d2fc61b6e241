/*
 * Provides the error report preview window to the shared preview service base. The owner window
 * goes to the base, and the report list is passed unchanged to DialogFactory.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class ErrorReportPreviewService : ErrorReportPreviewServiceBase
    {
        public ErrorReportPreviewService(Window owner)
            : base(owner)
        {
        }

        protected override Window CreateErrorReportPreviewWindow(IList<ProductInstallationErrorInfo> errorReports)
        {
            return DialogFactory.Instance.CreateErrorReportPreviewWindow(errorReports);
        }
    }
}
