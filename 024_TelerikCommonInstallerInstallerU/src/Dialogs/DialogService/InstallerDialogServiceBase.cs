/*
 * Provides the installer's message dialogs on top of DialogServiceBase. Each public ShowDialog
 * overload decides which dialog to build, passes it to the inherited InitializeWindow and then
 * shows it modally. It returns the DialogOption the dialog reports. Subclasses supply the concrete
 * dialogs through the abstract Create methods.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.DialogService
{
    public abstract class InstallerDialogServiceBase : DialogServiceBase, IInstallerDialogService
    {
        public InstallerDialogServiceBase(Window owner) : base(owner) { }

        /// <summary>
        /// Shows a plain message with a single OK option and discards the result.
        /// </summary>
        public void ShowDialog(string title, string message) =>
            ShowDialog(title, message, new[] { DialogOption.OK });

        /// <summary>
        /// Delegates to the type-based overload as an ordinary installer dialog.
        /// </summary>
        public DialogOption ShowDialog(string title, string message, IList<DialogOption> options) =>
            ShowDialog(title, message, options, RequestedDialogType.InstallerDialog);

        public DialogOption ShowDialog(string title, string message, string exceptionMessage, string exceptionDetails, IList<DialogOption> options)
        {
            // Exception text and details go to their own factory overload, and this path never
            // looks at a requested dialog type.
            var dialog = CreateInstallerDialog(title, message, exceptionMessage, exceptionDetails, options);

            InitializeWindow(dialog);

            return dialog.ShowDialog();
        }

        public DialogOption ShowDialog(string title, string message, IList<DialogOption> options, RequestedDialogType requestedDialogType)
        {
            DialogBase dialog;

            // A connectivity failure ignores the options, and the cancel dialog ignores the title,
            // message and options. Any other type, including InstallerDialog, builds a standard
            // dialog with the given options.
            switch (requestedDialogType)
            {
                case RequestedDialogType.FailedConnectivityDialog:
                    dialog = CreateConnectivityTroubleshootingDialog(title, message);
                    break;
                case RequestedDialogType.CancelDialog:
                    dialog = CreateCancelDialog();
                    break;
                default:
                    dialog = CreateInstallerDialog(title, message, options);
                    break;
            }

            InitializeWindow(dialog);

            return dialog.ShowDialog();
        }

        protected abstract DialogBase CreateConnectivityTroubleshootingDialog(string title, string message);
        protected abstract DialogBase CreateConnectivityTroubleshootingDialog(string title, string message, string url);
        protected abstract DialogBase CreateInstallerDialog(string title, string message, IList<DialogOption> options);
        protected abstract DialogBase CreateInstallerDialog(string title, string message, string exceptionMessage, string exceptionDetails, IList<DialogOption> options);
        protected abstract DialogBase CreateCancelDialog();
    }
}
