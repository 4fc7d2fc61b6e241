/*
 * Shows the user the error reports that are sent about the failed installations, as they will be
 * sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels
{
    public class ErrorReportPreviewWindowViewModel : ViewModelBase
    {
        public ErrorReportPreviewWindowViewModel(IList<ProductInstallationErrorInfo> errorReports)
        {
            this.ErrorReports = errorReports;
            this.Report = string.Join(Environment.NewLine, errorReports.Select(r => r.GetReport()));
        }

        public IList<ProductInstallationErrorInfo> ErrorReports { get; private set; }

        public string Report { get; private set; }
    }
}
