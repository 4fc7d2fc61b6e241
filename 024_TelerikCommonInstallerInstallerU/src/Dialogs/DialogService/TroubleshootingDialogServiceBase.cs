/*
 * Shows a modal troubleshooting window for a list of error guides. The subclass builds the window
 * from the guides, the inherited InitializeWindow prepares it, and ShowDialog blocks until it
 * closes.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService
{
    public abstract class TroubleshootingDialogServiceBase : DialogServiceBase, ITroubleshootingDialogService
    {
        public TroubleshootingDialogServiceBase(Window owner) : base(owner) { }

        public void ShowTroubleshootingDialog(IList<IErrorTroubleshootingGuide> troubleshootingGuides)
        {
            var troubleshootingWindow = CreateTroubleshootingWindow(troubleshootingGuides);

            InitializeWindow(troubleshootingWindow);

            // The window's nullable bool result is ignored, so callers get no indication of how
            // the window was closed.
            troubleshootingWindow.ShowDialog();
        }

        protected abstract Window CreateTroubleshootingWindow(IList<IErrorTroubleshootingGuide> troubleshootingGuides);
    }
}
