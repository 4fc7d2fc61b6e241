/*
 * The shared installer dialog service over the web installer's message, connectivity and cancel
 * dialogs.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService;

namespace Telerik.CommonInstaller.WebInstaller.Helpers
{
    /// <summary>
    /// Overrides five dialog-building methods, each a one-line call to DialogFactory.Instance;
    /// everything else comes from InstallerDialogServiceBase.
    /// </summary>
    public class InstallerDialogService : InstallerDialogServiceBase
    {
        /// <summary>
        /// The owner window is passed to the base constructor unchanged.
        /// </summary>
        public InstallerDialogService(Window owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Connectivity dialog with title and message only; the factory's title-only overload is
        /// not used by this service.
        /// </summary>
        protected override DialogBase CreateConnectivityTroubleshootingDialog(string title, string message)
        {
            return DialogFactory.Instance.CreateConnectivityTroubleshootingDialog(title, message);
        }

        /// <summary>
        /// Same dialog with a URL added; the arguments go to the factory in the same order.
        /// </summary>
        protected override DialogBase CreateConnectivityTroubleshootingDialog(string title, string message, string url)
        {
            return DialogFactory.Instance.CreateConnectivityTroubleshootingDialog(title, message, url);
        }

        protected override DialogBase CreateInstallerDialog(string title, string message, IList<DialogOption> options)
        {
            return DialogFactory.Instance.CreateInstallerDialog(title, message, options);
        }

        /// <summary>
        /// The overload with exception text and details gives the message dialog an error section
        /// besides the options.
        /// </summary>
        protected override DialogBase CreateInstallerDialog(string title, string message, string exceptionMessage, string exceptionDetails, IList<DialogOption> options)
        {
            return DialogFactory.Instance.CreateInstallerDialog(title, message, exceptionMessage, exceptionDetails, options);
        }

        /// <summary>
        /// The cancel dialog takes no arguments.
        /// </summary>
        protected override DialogBase CreateCancelDialog()
        {
            return DialogFactory.Instance.CreateCancelDialog();
        }
    }
}
