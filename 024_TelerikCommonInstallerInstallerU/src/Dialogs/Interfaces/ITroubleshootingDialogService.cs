/*
 * Shows troubleshooting guides for errors; TroubleshootingDialogServiceBase implements it with a
 * modal window.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces
{
    public interface ITroubleshootingDialogService
    {
        void ShowTroubleshootingDialog(IList<IErrorTroubleshootingGuide> items);
    }
}
