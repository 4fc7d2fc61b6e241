/*
 * Supplies the dialog-building hooks of InstallerDialogServiceBase for the control panel. Each
 * protected override forwards its arguments unchanged to the matching DialogFactory.Instance
 * method, so the base service works with DialogBase results while the factory picks the concrete
 * dialog class. The owner window is only handed on to the base constructor.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class InstallerDialogService : InstallerDialogServiceBase
    {
        public InstallerDialogService(Window owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Only the two- and three-argument connectivity overloads are overridden here. The
        /// factory's title-only overload is not reached from this class.
        /// </summary>
        protected override DialogBase CreateConnectivityTroubleshootingDialog(string title, string message)
        {
            return DialogFactory.Instance.CreateConnectivityTroubleshootingDialog(title, message);
        }

        protected override DialogBase CreateConnectivityTroubleshootingDialog(string title, string message, string url)
        {
            return DialogFactory.Instance.CreateConnectivityTroubleshootingDialog(title, message, url);
        }

        protected override DialogBase CreateInstallerDialog(string title, string message, IList<DialogOption> options)
        {
            return DialogFactory.Instance.CreateInstallerDialog(title, message, options);
        }

        /// <summary>
        /// The exception message and details travel through to the factory overload that passes
        /// them to InstallerDialog.
        /// </summary>
        protected override DialogBase CreateInstallerDialog(string title, string message, string exceptionMessage, string exceptionDetails, IList<DialogOption> options)
        {
            return DialogFactory.Instance.CreateInstallerDialog(title, message, exceptionMessage, exceptionDetails, options);
        }

        /// <summary>
        /// The cancel dialog takes no arguments, so this override needs no data from the caller.
        /// </summary>
        protected override DialogBase CreateCancelDialog()
        {
            return DialogFactory.Instance.CreateCancelDialog();
        }
    }
}
