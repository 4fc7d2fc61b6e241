/*
 * Shows the user a preview of a list of product installation error reports.
 */
using System.Collections.Generic;

using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces
{
    public interface IErrorReportDialogService
    {
        void ShowErrorReportPreview(IList<ProductInstallationErrorInfo> errorReports);
    }
}
