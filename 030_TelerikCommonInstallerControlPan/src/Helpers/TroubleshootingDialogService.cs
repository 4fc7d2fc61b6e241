/*
 * Supplies the window the base troubleshooting dialog service shows, built by the shared
 * DialogFactory from the given guides; the owner window is only passed on to the base class.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class TroubleshootingDialogService : TroubleshootingDialogServiceBase
    {
        public TroubleshootingDialogService(Window owner) :
            base(owner)
        { }

        protected override Window CreateTroubleshootingWindow(IList<IErrorTroubleshootingGuide> troubleshootingGuides)
        {
            return DialogFactory.Instance.CreateTroubleshootingWindow(troubleshootingGuides);
        }
    }
}
