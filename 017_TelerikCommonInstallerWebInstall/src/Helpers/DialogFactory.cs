/*
 * Builds the web installer's own dialogs and windows; App, MainWindow's dialog services and the
 * privacy and blocking-issues services all call through Instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.WebInstaller.Dialogs;

namespace Telerik.CommonInstaller.WebInstaller.Helpers
{
    /// <summary>
    /// Constructor-based methods return a new dialog on each call; the methods that use a window's
    /// static Create leave construction to that window type.
    /// </summary>
    public class DialogFactory
    {
        /// <summary>
        /// The static constructor runs once, before the type is first used, so Instance is set
        /// before any caller reads it.
        /// </summary>
        static DialogFactory()
        {
            Instance = new DialogFactory();
        }

        /// <summary>
        /// The setter is private, and the static constructor is the only code here that assigns it.
        /// </summary>
        public static DialogFactory Instance { get; private set; }

        public DialogBase CreateInstallerDialog(string title, string message, IList<DialogOption> options)
        {
            return new InstallerDialog(title, message, options);
        }

        /// <summary>
        /// This overload also passes an exception message and its details to InstallerDialog,
        /// alongside the options.
        /// </summary>
        public DialogBase CreateInstallerDialog(string title, string message, string exceptionMessage, string exceptionDetails, IList<DialogOption> options)
        {
            return new InstallerDialog(title, message, exceptionMessage, exceptionDetails, options);
        }

        /// <summary>
        /// The three connectivity overloads take a title alone, a title and message, or a title,
        /// message and URL, and pass them straight to the matching
        /// ConnectivityTroubleshootingDialog constructor.
        /// </summary>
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
        /// The return type is SessionEndWindow, not Window, so ApplicationDeprecatedDialog must
        /// derive from SessionEndWindow.
        /// </summary>
        public SessionEndWindow CreateApplicationDeprecatedDialog()
        {
            return new ApplicationDeprecatedDialog();
        }

        /// <summary>
        /// Wraps the exception in an ApplicationErrorDialog, typed only as Window for the caller.
        /// </summary>
        public Window CreateApplicationErrorReporter(Exception e)
        {
            return new ApplicationErrorDialog(e);
        }

        /// <summary>
        /// The application name is passed through unchanged for the dialog's text.
        /// </summary>
        public Window CreateNoInternetConnectionDialog(string applicationName)
        {
            return new NoInternetConnectionDialog(applicationName);
        }

        public DialogBase CreateCancelDialog()
        {
            return new CancelDialog();
        }

        /// <summary>
        /// This method and the four after it call a static Create on the window type with the error
        /// reports, guides or view model that window needs.
        /// </summary>
        public Window CreateErrorReportPreviewWindow(IList<ProductInstallationErrorInfo> errorReports)
        {
            return ErrorReportPreviewWindow.Create(errorReports);
        }

        public Window CreatePrivacyAgreementDialog(PrivacyAgreementDialogViewModel viewModel)
        {
            return PrivacyAgreementDialog.Create(viewModel);
        }

        public Window CreateEstimationDetailsWindow(EstimationDetailsWindowViewModel viewModel)
        {
            return EstimationDetailsWindow.Create(viewModel);
        }

        public Window CreateTroubleshootingWindow(IList<IErrorTroubleshootingGuide> troubleshootingGuides)
        {
            return TroubleshootingWindow.Create(troubleshootingGuides);
        }

        public Window CreateBlockingIssuesInfoWindow(BlockingIssuesInfoViewModel viewModel)
        {
            return BlockingIssuesInfoWindow.Create(viewModel);
        }
    }
}
