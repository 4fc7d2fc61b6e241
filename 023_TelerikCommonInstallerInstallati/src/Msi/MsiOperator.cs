/*
 * Runs one install or uninstall at a time through the Windows Installer wrapper and reports the
 * outcome. The public RunOperation picks Install or Uninstall from the info type. Each of these
 * checks its input, chooses a log path when logging is enabled and passes an action to the private
 * RunOperation. That method claims the static in-progress flag, enables logging, starts the
 * message listener, runs the action and turns installer exceptions into a result. While the action
 * runs, installer messages arrive in OnMsiMessageReceived: progress kinds feed the progress
 * counter, whose changes come back out as ProgressChanged, and dialog kinds go to the dialog
 * handler.
 */
using Telerik.CommonInstaller.Installation.DialogHandler;
using Telerik.CommonInstaller.MsiWrappers.WindowsInstaller;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Microsoft.Deployment.WindowsInstaller;
using System;
using System.IO;
using Telerik.CommonInstaller.Installation.Helpers;
using Telerik.CommonInstaller.SystemWrappers.Helpers;
using Telerik.CommonInstaller.Installation.Msi.ProgressHandling;
using System.Globalization;
using Telerik.CommonInstaller.MsiWrappers;
namespace Telerik.CommonInstaller.Installation.Msi
{
    public class MsiOperator
    {
        /// <summary>
        /// Guards the check and set of IsOperationInProgress. That flag is static, so every
        /// MsiOperator in the process shares it.
        /// </summary>
        private static readonly object OperationLock = new object();

        private readonly DialogHandlerBase dialogHandler;
        private readonly IMsiProgressCounter progressCounter;
        private readonly IFileSystemOperator fileSystemOperator;
        private readonly IWindowsInstallerOperator windowsInstallerOperator;
        private readonly IMessageListener installerMessageListener;
        private readonly ExternalUIHandler messageReceivedHandler;
        private readonly string logDirectory;
        /// <summary>
        /// Set by CancelCurrentOperation and read in the message handler; cleared at the start of
        /// each operation.
        /// </summary>
        private bool isCancellationPending;

        /// <summary>
        /// The default wiring uses the shared listener singleton, so operators built this way also
        /// share one listening state.
        /// </summary>
        public MsiOperator(DialogHandlerBase dialogHandler) :
            this(dialogHandler,
                new MsiProgressCounter(),
                new FileSystemOperator(),
                new DirectoryLocator().GetLogDirectory(),
                new WindowsInstaller(),
                MsiInstallerMessageListener.Instance)
        {
        }

        internal MsiOperator(DialogHandlerBase dialogHandler,
            IMsiProgressCounter progressCounter,
            IFileSystemOperator fileSystemOperator,
            string logDirectory,
            IWindowsInstallerOperator windowsInstallerOperator,
            IMessageListener installerMessageListener)
        {
            this.dialogHandler = dialogHandler;
            this.progressCounter = progressCounter;
            this.fileSystemOperator = fileSystemOperator;
            this.windowsInstallerOperator = windowsInstallerOperator;
            this.installerMessageListener = installerMessageListener;

            // One delegate instance is kept in a field for the operator's lifetime and handed to
            // the listener on every run, so the installer always gets a handler that this operator
            // still references.
            this.messageReceivedHandler = this.OnMsiMessageReceived;
            // Counter changes are passed on through OnProgressChanged, with this operator as the
            // sender.
            this.progressCounter.ProgressChanged += this.OnProgressChanged;
            this.logDirectory = logDirectory;
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// True from the moment the private RunOperation claims it until its finally block runs,
        /// across all instances.
        /// </summary>
        public static bool IsOperationInProgress { get; private set; }

        /// <summary>
        /// Keeps asking the user to retry while another installation holds the installer. False
        /// means the user gave up.
        /// </summary>
        public bool EnsureWindowsInstallerNotRunning()
        {
            return new InstallationConcurrencyHelper(this.dialogHandler).EnsureWindowsInstallerNotRunning();
        }

        public bool EnsureRestartNotRequired()
        {
            return new RestardRequiredHelper(this.dialogHandler).EnsureRestartNotRequired();
        }

        /// <summary>
        /// The MsiInstallationInfo check comes first and also matches its custom and repair
        /// subclasses, which all go to Install. Any other type throws NotSupportedException.
        /// </summary>
        public MsiOperationResult RunOperation(MsiOperationInfo operationInfo)
        {
            MsiInstallationInfo installationInfo = operationInfo as MsiInstallationInfo;
            if (installationInfo != null)
            {
                return this.Install(installationInfo);
            }

            MsiUninstallationInfo uninstallationInfo = operationInfo as MsiUninstallationInfo;
            if (uninstallationInfo != null)
            {
                return this.Uninstall(uninstallationInfo);
            }

            throw new NotSupportedException("The requested operation in not supported!");
        }

        public void CancelCurrentOperation()
        {
            this.isCancellationPending = true;
        }

        private MsiOperationResult Install(MsiInstallationInfo installationInfo)
        {
            // Only installs check a file path; uninstall works from a product code.
            if (!this.fileSystemOperator.FileExists(installationInfo.FilePath))
            {
                throw new ArgumentException(string.Format("The specified installation file doesn't exist ({0}).", installationInfo.FilePath), "installationInfo");
            }

            string logFilePath = string.Empty;
            if (installationInfo.LoggingEnabled)
            {
                // The log is named after the package file, so Setup.msi logs to
                // msi_log_<yyyy-MM-dd>_Setup.log in the log directory.
                logFilePath = this.GetLogFilePath(Path.GetFileNameWithoutExtension(installationInfo.FilePath));
            }

            Action installationAction = () =>
            {
                this.windowsInstallerOperator.InstallProduct(
                    installationInfo.FilePath, installationInfo.Arguments);
            };

            return this.RunOperation(installationAction, logFilePath);
        }

        private MsiOperationResult Uninstall(MsiUninstallationInfo uninstallationInfo)
        {
            string logFilePath = string.Empty;
            if (uninstallationInfo.LoggingEnabled)
            {
                // The suffix is the product code in the form Guid.ToString gives, without braces.
                logFilePath = this.GetLogFilePath(uninstallationInfo.ProductCode.ToString());
            }

            Action installationAction = () =>
            {
                // Guid.ToString returns the hyphenated form without braces and the format adds
                // them, so the installer receives {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
                this.windowsInstallerOperator.UninstallProduct(
                    string.Format("{{{0}}}", uninstallationInfo.ProductCode.ToString()),
                    uninstallationInfo.Arguments);
            };

            return this.RunOperation(installationAction, logFilePath);
        }

        private MsiOperationResult RunOperation(Action operation, string logFilePath)
        {
            lock (OperationLock)
            {
                // A second operation on any instance while one is running throws instead of
                // waiting.
                if (IsOperationInProgress)
                {
                    throw new InvalidOperationException("Installation is already in progress!");
                }

                IsOperationInProgress = true;
            }

            try
            {
                // An empty path means logging is off, so the installer logging call is skipped.
                if (!string.IsNullOrEmpty(logFilePath))
                {
                    this.windowsInstallerOperator.EnableLog(InstallLogModes.Verbose, logFilePath, false, false);
                }

                this.installerMessageListener.StartListening(this.messageReceivedHandler);
                // Cleared here, so a cancel requested before this operation started has no effect
                // on it.
                this.isCancellationPending = false;

                // Runs synchronously. Installer messages arrive in OnMsiMessageReceived along the
                // way, and a Cancel answer there ends the call with InstallCanceledException.
                operation.Invoke();

                return new MsiOperationResult(MsiOperationResultType.Success, logFilePath);
            }
            catch (InstallCanceledException)
            {
                // The log path is returned with every result so callers can find the log.
                // Exceptions other than these two pass to the caller after the finally block runs.
                return new MsiOperationResult(MsiOperationResultType.Canceled, logFilePath);
            }
            catch (InstallerException)
            {
                return new MsiOperationResult(MsiOperationResultType.FatalError, logFilePath);
            }
            finally
            {
                // Always runs, restoring the installer UI and releasing the in-progress flag even
                // when the action throws.
                this.installerMessageListener.StopListening();
                IsOperationInProgress = false;
            }
        }

        private string GetLogFilePath(string suffixName)
        {
            // The date and the suffix fill the two placeholders, so runs of the same package on
            // the same day share one file name.
            const string logFileName = "msi_log_{0}_{1}.log";
            string formattedLogFileName = string.Format(
                logFileName, DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), suffixName);

            // The log directory is created when it is missing, so the installer has a place to
            // write the log.
            if (!this.fileSystemOperator.DirectoryExists(this.logDirectory))
            {
                this.fileSystemOperator.CreateDirectory(this.logDirectory);
            }

            return Path.Combine(this.logDirectory, formattedLogFileName);
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs args)
        {
            if (this.ProgressChanged != null)
            {
                this.ProgressChanged(this, args);
            }
        }

        /// <summary>
        /// Installer UI callback: its return value is the answer Windows Installer receives for
        /// each message.
        /// </summary>
        private MessageResult OnMsiMessageReceived(InstallMessage messageType,
            string message, MessageButtons buttons, MessageIcon icon, MessageDefaultButton defaultButton)
        {
            switch (messageType)
            {
                // Progress-related kinds only update the counter and then fall through to the
                // cancel check below.
                case InstallMessage.ActionData:
                    this.progressCounter.OnActionDataReceived(message);
                    break;

                case InstallMessage.ActionStart:
                    this.progressCounter.OnActionStartReceived(message);
                    break;

                case InstallMessage.Progress:
                    this.progressCounter.OnProgressReceived(message);
                    break;

                // Messages that need an answer from the user return the dialog handler's choice
                // directly and skip the cancel check.
                case InstallMessage.FatalExit:
                case InstallMessage.Error:
                case InstallMessage.Warning:
                case InstallMessage.User:
                case InstallMessage.FilesInUse:
                case InstallMessage.ResolveSource:
                case InstallMessage.OutOfDiskSpace:
                case InstallMessage.ShowDialog:
                    return this.dialogHandler.ShowDialog(message, messageType, buttons);

                default:
                    break;
            }

            // Once a cancel has been requested, any message that is not a dialog is answered with
            // Cancel, which asks the installer to stop.
            if (this.isCancellationPending)
            {
                return MessageResult.Cancel;
            }

            return MessageResult.OK;
        }
    }
}
