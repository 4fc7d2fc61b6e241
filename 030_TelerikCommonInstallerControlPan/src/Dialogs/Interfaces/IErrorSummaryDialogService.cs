/*
 * Declares a service that shows an error summary built from product summary view models and
 * product installation error infos.
 */
using Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs.Interfaces
{
    public interface IErrorSummaryDialogService
    {
        void ShowErrorSummary(IList<ProductSummaryViewModel> productSummaries, IList<ProductInstallationErrorInfo> errorInfos);
    }
}
