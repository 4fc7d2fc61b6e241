/*
 * Central place where the control panel builds its dialogs and windows, reached through the static
 * Instance that the dialog service classes call from their create overrides. Each method builds
 * one concrete dialog type and returns it as DialogBase, SessionEndWindow or Window, so callers
 * depend only on the base type. Some dialogs are built with their constructors and others through
 * a static Create method on the window class. Apart from Instance the factory keeps no fields, so
 * every call returns a newly built dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.ControlPanel.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class DialogFactory
    {
        /// <summary>
        /// Assigned only by the static constructor below, which the runtime runs once before the
        /// type is first used, so every caller shares this one factory.
        /// </summary>
        public static DialogFactory Instance { get; private set; }
        
        static DialogFactory()
        {
            Instance = new DialogFactory();
        }

        public DialogBase CreateInstallerDialog(string title, string message, IList<DialogOption> options)
        {
            return new InstallerDialog(title, message, options);
        }

        /// <summary>
        /// Same as the overload above, but also passes the exception message and details through to
        /// InstallerDialog.
        /// </summary>
        public DialogBase CreateInstallerDialog(string title, string message, string exceptionMessage, string exceptionDetails, IList<DialogOption> options)
        {
            return new InstallerDialog(title, message, exceptionMessage, exceptionDetails, options);
        }

        public DialogBase CreateConnectivityTroubleshootingDialog(string title)
        {
            return new ConnectivityTroubleshootingDialog(title);
        }

        public DialogBase CreateConnectivityTroubleshootingDialog(string title, string message)
        {
            return new ConnectivityTroubleshootingDialog(title, message);
        }

        public DialogBase CreateConnectivityTroubleshootingDialog(string title, string message, string url)
        {
            return new ConnectivityTroubleshootingDialog(title, message, url);
        }

        /// <summary>
        /// Returns the narrower SessionEndWindow type, not the plain Window that the other window
        /// builders return.
        /// </summary>
        public SessionEndWindow CreateApplicationDeprecatedDialog()
        {
            return new ApplicationDeprecatedDialog();
        }

        public Window CreateApplicationErrorWindow(Exception e)
        {
            return new ApplicationErrorDialog(e);
        }
        
        public Window CreateErrorReportPreviewWindow(IList<ProductInstallationErrorInfo> errorReports)
        {
            return ErrorReportPreviewWindow.Create(errorReports);
        }

        public Window CreateNoInternetConnectionDialog(string applicationName)
        {
            return new NoInternetConnectionDialog(applicationName);
        }

        public Window CreatePrivacyAgreementDialog(PrivacyAgreementDialogViewModel viewModel)
        {
            // This dialog comes from the WebInstaller.Dialogs namespace, not from this project's
            // Dialogs namespace.
            return WebInstaller.Dialogs.PrivacyAgreementDialog.Create(viewModel);
        }

        public DialogBase CreateCancelDialog()
        {
            return new CancelDialog();
        }

        public Window CreateEstimationDetailsWindow(EstimationDetailsWindowViewModel viewModel)
        {
            return EstimationDetailsWindow.Create(viewModel);
        }

        /// <summary>
        /// Internal, so only code in this assembly, such as TroubleshootingDialogService, can call
        /// it.
        /// </summary>
        internal Window CreateTroubleshootingWindow(IList<IErrorTroubleshootingGuide> troubleshootingGuides)
        {
            return TroubleshootingWindow.Create(troubleshootingGuides);
        }
    }
}
