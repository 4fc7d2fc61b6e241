/*
 * Gathers the construction of this application's concrete dialogs and windows in one place. The
 * dialog service classes forward their create calls here through Instance. The class has no
 * fields, so every caller shares the same instance with nothing to keep in sync.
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
        /// The static constructor builds the shared instance before Instance is first read.
        /// </summary>
        static DialogFactory()
        {
            DialogFactory.Instance = new DialogFactory();
        }

        /// <summary>
        /// Only the static constructor assigns this, because the setter is private. The implicit
        /// public constructor still allows other instances.
        /// </summary>
        public static DialogFactory Instance { get; private set; }

        public DialogBase CreateInstallerDialog(string title, string message, IList<DialogOption> options)
		{
			return new InstallerDialog(title, message, options);
		}

		/// <summary>
		/// The three overloads pass the title, then the optional message and url, to the matching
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
        /// Typed as SessionEndWindow, while the other methods return DialogBase or Window.
        /// </summary>
        public SessionEndWindow CreateApplicationDeprecatedDialog()
        {
            return new Dialogs.ApplicationDeprecatedDialog();
        }

		public Window CreateApplicationErrorWindow(Exception e)
		{
			return new Dialogs.ApplicationErrorDialog(e);
		}

        /// <summary>
        /// Windows that expose a static Create method are obtained through it rather than through
        /// new.
        /// </summary>
        public Window CreateErrorReportPreviewWindow(IList<ProductInstallationErrorInfo> errorReports)
        {
            return Dialogs.ErrorReportPreviewWindow.Create(errorReports);
        }

        public Window CreateNoInternetConnectionDialog(string applicationName)
        {
            return new Dialogs.NoInternetConnectionDialog(applicationName);
        }

        public DialogBase CreateCancelDialog()
        {
            return new Dialogs.CancelDialog();
        }

        public Window CreateEstimationDetailsWindow(EstimationDetailsWindowViewModel viewModel)
        {
            return EstimationDetailsWindow.Create(viewModel);
        }

        /// <summary>
        /// Internal, so only code in this assembly can get the troubleshooting window from the
        /// factory.
        /// </summary>
        internal Window CreateTroubleshootingWindow(IList<IErrorTroubleshootingGuide> troubleshootingGuides)
        {
            return TroubleshootingWindow.Create(troubleshootingGuides);
        }
	}
}
