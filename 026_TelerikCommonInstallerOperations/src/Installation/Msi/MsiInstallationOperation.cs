/*
 * Drives one MsiOperator per start. OnStartWork creates it with a dialog handler, subscribes to
 * its progress and runs it on a background task. OnCancelWork asks that same operator to cancel,
 * so it relies on start having run. The task cancels if Windows Installer is busy or a restart is
 * pending. Otherwise it maps the result: success completes, canceled cancels, and anything else
 * fails with the result's log path. Exceptions fail the operation with their details.
 */
using System;
using System.Threading.Tasks;
using Telerik.CommonInstaller.Installation.Helpers;
using Telerik.CommonInstaller.Installation.Msi;
using Telerik.CommonInstaller.Operations.Helpers;
using Telerik.OperationFramework.Operation;
using Telerik.OperationFramework.ResourceOperation;
using ProgressChangedEventArgs = Telerik.CommonInstaller.Installation.Helpers.ProgressChangedEventArgs;

namespace Telerik.CommonInstaller.Operations.Installation.Msi
{
    /// <summary>
    /// Runs one Windows Installer install, repair or uninstall through MsiOperator once the
    /// installation resource is free, and reports the installer's progress as percent.
    /// </summary>
    public class MsiInstallationOperation : ResourceOperationBase
    {
        private readonly MsiInstallationOperationStartInfoBase startInfo;
        private MsiOperator msiOperator;

        public MsiInstallationOperation(MsiInstallationOperationStartInfoBase startInfo)
            : base(ResourcePools.InstallationResourcePool)
        {
            this.startInfo = startInfo;
            this.InitialProgress = new DeterminateOperationProgress("Scheduled for installation...", 0);
        }

        protected override void OnWorkScheduled()
        {
        }

        protected override void OnStartWork()
        {
            this.msiOperator = new MsiOperator(new InstallerDialogHandler(this.startInfo.HandleInstallerDialog));
            this.msiOperator.ProgressChanged += this.MsiOperator_ProgressChanged;
            Task.Run(() => this.RunOperation());
        }

        protected override void OnCancelWork()
        {
            this.msiOperator.CancelCurrentOperation();
        }

        protected override void OnFinishWork()
        {
        }

        private void RunOperation()
        {
            MsiOperationResult result;
            try
            {
                if (!this.msiOperator.EnsureWindowsInstallerNotRunning() || !this.msiOperator.EnsureRestartNotRequired())
                {
                    this.OnCancelled();
                    return;
                }

                // The start-info subclass decides whether this is an install, a repair or an
                // uninstall.
                result = this.msiOperator.RunOperation(this.startInfo.CreateMsiOperationInfo());
            }
            catch (Exception ex)
            {
                this.OnFailed(new ErrorDetails(ex));
                return;
            }

            switch (result.ResultType)
            {
                case MsiOperationResultType.Success:
                    this.OnCompleted();
                    break;
                case MsiOperationResultType.Canceled:
                    this.OnCancelled();
                    break;
                default:
                    this.OnFailed(new ErrorDetails(
                        string.Format("{0} failed.", this.startInfo.OperationTitle),
                        "Windows Installer ended with a fatal error.",
                        result.OperationLogPath));
                    break;
            }
        }

        private void MsiOperator_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Clamped to 0 to 100, and 0 when the total is not positive. For example, 30 of 120
            // gives 25.
            int percent = e.TotalProgress > 0 ? Math.Max(0, Math.Min(100, e.CompletedProgress * 100 / e.TotalProgress)) : 0;
            // Falls back to the operation title when the operator gives no text.
            this.OnProgressChanged(new DeterminateOperationProgress(e.ProgressText ?? this.startInfo.OperationTitle, percent));
        }
    }
}
