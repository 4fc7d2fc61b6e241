/*
 * Schedules an installer executable in the installation resource pool and runs it on a background
 * task once started. Before running, the task checks for an active Windows Installer run (unless
 * the start info skips this) and for a pending restart. Either condition cancels the operation.
 * Any exception from these steps or from the install fails the operation with the exception's
 * details.
 */
using System;
using System.Threading.Tasks;
using Telerik.CommonInstaller.Installation.Exe;
using Telerik.CommonInstaller.Installation.Helpers;
using Telerik.CommonInstaller.Operations.Helpers;
using Telerik.OperationFramework.Operation;
using Telerik.OperationFramework.ResourceOperation;

namespace Telerik.CommonInstaller.Operations.Installation.Exe
{
    /// <summary>
    /// Runs an installer executable once the installation resource is free. Exit code 3010 completes
    /// the operation and records that the machine must restart before the next installation.
    /// </summary>
    public class ExeInstallationOperation : ResourceOperationBase
    {
        private readonly ExeInstallationOperationStartInfo startInfo;

        public ExeInstallationOperation(ExeInstallationOperationStartInfo startInfo)
            : base(ResourcePools.InstallationResourcePool)
        {
            this.startInfo = startInfo;
            this.InitialProgress = new OperationProgress("Scheduled for installation...");
        }

        protected override void OnWorkScheduled()
        {
        }

        protected override void OnStartWork()
        {
            // Install runs on a task, so OnStartWork returns before the installer finishes.
            Task.Run(() => this.Install());
        }

        protected override void OnCancelWork()
        {
        }

        protected override void OnFinishWork()
        {
        }

        private void Install()
        {
            ExeInstallerResult result;
            try
            {
                var installer = new ExeInstaller(new InstallerDialogHandler(this.startInfo.HandleInstallerDialog));
                // Short-circuit: with SkipWindowsInstallerCheck set, only the restart check runs.
                // A false from either check cancels the operation rather than failing it.
                if ((!this.startInfo.SkipWindowsInstallerCheck && !installer.EnsureWindowsInstallerNotRunning()) || !installer.EnsureRestartNotRequired())
                {
                    this.OnCancelled();
                    return;
                }

                this.OnProgressChanged(new OperationProgress(this.startInfo.OperationTitle));
                result = installer.Install(this.startInfo.FilePath, this.startInfo.Arguments, this.startInfo.LogFileLocations);
            }
            catch (Exception ex)
            {
                this.OnFailed(new ErrorDetails(ex));
                return;
            }

            // The failure carries the exit code and the log path from the result.
            if (result.Type == ExeInstallerResultType.Failure)
            {
                this.OnFailed(new ErrorDetails(
                    string.Format("{0} failed.", this.startInfo.OperationTitle),
                    string.Format("The installer exited with code {0}.", result.ExitCode),
                    result.OperationLogPath));
                return;
            }

            // Other result types complete normally. RestartRequired also records the operation
            // title with the shared restart operator first.
            if (result.Type == ExeInstallerResultType.RestartRequired)
            {
                RestartOperator.Instance.SetRestartRequired(this.startInfo.OperationTitle);
            }

            this.OnCompleted();
        }
    }
}
