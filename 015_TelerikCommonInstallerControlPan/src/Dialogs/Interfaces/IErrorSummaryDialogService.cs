/*
 * Declares a service that shows an error summary dialog from per-product summary view models and
 * installation error details.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Dialogs.Interfaces
{
    public interface IErrorSummaryDialogService
    {
        void ShowErrorSummary(IList<ProductSummaryViewModel> productSummaries, IList<ProductInstallationErrorInfo> errorInfos);
    }
}
