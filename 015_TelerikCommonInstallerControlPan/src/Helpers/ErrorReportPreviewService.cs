/*
 * Ties the shared error report preview service to this application's window. The owner window goes
 * to the base constructor, and the CreateErrorReportPreviewWindow override builds the preview
 * through DialogFactory.Instance.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class ErrorReportPreviewService : ErrorReportPreviewServiceBase
    {
        public ErrorReportPreviewService(Window owner)
            : base(owner)
        { }        

        protected override Window CreateErrorReportPreviewWindow(IList<ProductInstallationErrorInfo> errorReports)
        {
            return DialogFactory.Instance.CreateErrorReportPreviewWindow(errorReports);
        }
    }
}
