/*
 * The shared troubleshooting service over the web installer's troubleshooting window.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;

namespace Telerik.CommonInstaller.WebInstaller.Helpers
{
    /// <summary>
    /// Only the building of the troubleshooting window is overridden; everything else comes from
    /// TroubleshootingDialogServiceBase.
    /// </summary>
    public class TroubleshootingDialogService : TroubleshootingDialogServiceBase
    {
        /// <summary>
        /// The owner window is passed to the base constructor unchanged.
        /// </summary>
        public TroubleshootingDialogService(Window owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The troubleshooting guides are passed unchanged to DialogFactory.Instance, which builds
        /// the web installer's own troubleshooting window.
        /// </summary>
        protected override Window CreateTroubleshootingWindow(IList<IErrorTroubleshootingGuide> troubleshootingGuides)
        {
            return DialogFactory.Instance.CreateTroubleshootingWindow(troubleshootingGuides);
        }
    }
}
