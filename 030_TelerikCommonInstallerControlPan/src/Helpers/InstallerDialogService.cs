/*
 * Connects the installer dialog service base to this application's dialogs. Each protected
 * override forwards its arguments unchanged to the matching DialogFactory method, and the owner
 * window is passed to the base.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
	public class InstallerDialogService : InstallerDialogServiceBase
	{
		public InstallerDialogService(Window owner)
			: base(owner)
		{
		}

        /// <summary>
        /// Only the message and message-with-url troubleshooting overloads are overridden, so the
        /// factory's title-only overload is not reached through this service.
        /// </summary>
        protected override DialogBase CreateConnectivityTroubleshootingDialog(
            string title, string message)
		{
			return DialogFactory.Instance.CreateConnectivityTroubleshootingDialog(title, message);
		}

        protected override DialogBase CreateConnectivityTroubleshootingDialog(
            string title, string message, string url)
		{
			return DialogFactory.Instance.CreateConnectivityTroubleshootingDialog(title, message, url);
		}

        protected override DialogBase CreateInstallerDialog(
            string title, string message, IList<DialogOption> options)
        {
            return DialogFactory.Instance.CreateInstallerDialog(title, message, options);
        }

        protected override DialogBase CreateCancelDialog()
        {
            return DialogFactory.Instance.CreateCancelDialog();
        }
	}
}
