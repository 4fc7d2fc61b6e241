/*
 * Ties the troubleshooting dialog service base to this application. The owner goes to the base
 * class, and the window is built from the troubleshooting guides by DialogFactory.Instance, whose
 * internal method this class can reach because it sits in the same assembly.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class TroubleshootingDialogService : TroubleshootingDialogServiceBase
    {        
        public TroubleshootingDialogService(Window owner)
            : base(owner)
        { }        

        protected override Window CreateTroubleshootingWindow(IList<IErrorTroubleshootingGuide> troubleshootingGuides)
        {
            return DialogFactory.Instance.CreateTroubleshootingWindow(troubleshootingGuides);
        }
    }
}
