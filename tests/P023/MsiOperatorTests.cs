/*
 * Runs install, repair, uninstall and cancel through MsiOperator against packages made by
 * WindowsInstallerStandIn. Each test checks the result type, the progress events, the written log
 * and the product's registration as WindowsInstaller reports it. A separate test holds the
 * installer's global mutex on another thread to check how EnsureWindowsInstallerNotRunning asks
 * the user. AnsweringDialogHandler answers every dialog with one fixed result and records what was
 * asked; ExeInstallerTests uses it too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Telerik.CommonInstaller.Installation.DialogHandler;
using Telerik.CommonInstaller.Installation.Helpers;
using Telerik.CommonInstaller.Installation.Msi;
using Telerik.CommonInstaller.MsiWrappers.WindowsInstaller;
using Telerik.CommonInstaller.Tests.P025;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P023
{
    public class MsiOperatorTests
    {
        private const string ProductCode = "{3B6A1F0E-2C4D-4E8F-9A1B-5C6D7E8F9A0B}";
        private const string UpgradeCode = "{8E7D6C5B-4A3F-4E2D-9C1B-0A9F8E7D6C5B}";

        [Fact]
        public void ProductIsInstalledWithProgressRepairedAndUninstalled()
        {
            using (var standIn = new WindowsInstallerStandIn())
            {
                // The package carries two features, Core and Designer.
                var package = standIn.WritePackage(ProductCode, UpgradeCode, "Reporting", "3.2.1", "Core,Designer");
                var msiOperator = new MsiOperator(new AnsweringDialogHandler(InstallerMessageResult.OK));
                var progress = new List<ProgressChangedEventArgs>();
                // Progress is collected so the last event can be checked after RunOperation
                // returns.
                msiOperator.ProgressChanged += (s, e) => progress.Add(e);
                var detector = new WindowsInstaller();

                var installed = msiOperator.RunOperation(new MsiInstallationInfo(package));

                Assert.Equal(MsiOperationResultType.Success, installed.ResultType);
                // The final event reports completed progress equal to the total, 300 of 300, with
                // the text of the last step.
                var last = progress[progress.Count - 1];
                Assert.Equal(300, last.TotalProgress);
                Assert.Equal(300, last.CompletedProgress);
                Assert.Equal("Publishing product information", last.ProgressText);
                // The install log contains the public properties the install ran with.
                Assert.Contains("DISABLE_FINISH_URL=TRUE REBOOT=ReallySuppress SHOWMESSAGES=TRUE", File.ReadAllText(installed.OperationLogPath));
                var product = detector.GetProduct(ProductCode);
                Assert.True(product.IsInstalled);
                Assert.Equal("Reporting", product.ProductName);
                Assert.Equal(new Version(3, 2, 1), product.ProductVersion);
                Assert.Equal(Path.Combine(standIn.Folder, "Reporting"), product.InstallLocation);

                var repaired = msiOperator.RunOperation(new MsiRepairInstallationInfo(package));

                Assert.Equal(MsiOperationResultType.Success, repaired.ResultType);
                // Repair is logged with REINSTALL=ALL and REINSTALLMODE=ecmus, and the product
                // stays installed afterwards.
                Assert.Contains("REINSTALL=ALL REINSTALLMODE=ecmus", File.ReadAllText(repaired.OperationLogPath));
                Assert.True(detector.GetProduct(ProductCode).IsInstalled);

                var uninstalled = msiOperator.RunOperation(new MsiUninstallationInfo(new Guid(ProductCode)));

                Assert.Equal(MsiOperationResultType.Success, uninstalled.ResultType);
                Assert.False(detector.GetProduct(ProductCode).IsInstalled);
                // IsOperationInProgress is static, shared by every MsiOperator, and must be false
                // once the operation has ended.
                Assert.False(MsiOperator.IsOperationInProgress);
            }
        }

        [Fact]
        public void CancelFromTheProgressHandlerEndsTheInstallAsCanceled()
        {
            using (var standIn = new WindowsInstallerStandIn())
            {
                var package = standIn.WritePackage(ProductCode, UpgradeCode, "Grid", "1.0.0", "Core");
                var msiOperator = new MsiOperator(new AnsweringDialogHandler(InstallerMessageResult.OK));
                // Every progress event requests cancellation, so the install is canceled at its
                // first progress report.
                msiOperator.ProgressChanged += (s, e) => msiOperator.CancelCurrentOperation();

                var result = msiOperator.RunOperation(new MsiInstallationInfo(package));

                Assert.Equal(MsiOperationResultType.Canceled, result.ResultType);
                // A canceled install leaves the product unregistered.
                Assert.False(new WindowsInstaller().GetProduct(ProductCode).IsInstalled);
                Assert.False(MsiOperator.IsOperationInProgress);
            }
        }

        [Fact]
        public void BrokenPackageEndsAsFatalErrorWithItsLog()
        {
            using (var standIn = new WindowsInstallerStandIn())
            {
                var package = Path.Combine(standIn.Folder, "Broken.msi");
                // Plain text in place of a package makes the install fail.
                File.WriteAllText(package, "not a package");

                var result = new MsiOperator(new AnsweringDialogHandler(InstallerMessageResult.OK)).RunOperation(new MsiInstallationInfo(package));

                Assert.Equal(MsiOperationResultType.FatalError, result.ResultType);
                // The log is named after the package file, ends in _Broken.log and holds the
                // failure message.
                Assert.EndsWith("_Broken.log", result.OperationLogPath);
                Assert.Contains("Installation failed.", File.ReadAllText(result.OperationLogPath));
            }
        }

        [Fact]
        public void WindowsInstallerRunningCheckAsksUntilTheInstallerIsFreeOrTheUserGivesUp()
        {
            using (var held = new ManualResetEventSlim())
            using (var release = new ManualResetEventSlim())
            {
                // A Mutex belongs to the thread that acquires it and is reentrant for that thread,
                // so the holder runs on its own thread. Seen from the test thread, the mutex stays
                // taken until release is set.
                var holder = new Thread(() =>
                {
                    using (var mutex = new Mutex(true, @"Global\_MSIExecute"))
                    {
                        // Signals only once the mutex is owned, so the checks below never run
                        // before it is held.
                        held.Set();
                        release.Wait();
                        // ReleaseMutex has to run on the owning thread, which is why this thread
                        // waits for release instead of the test releasing the mutex itself.
                        mutex.ReleaseMutex();
                    }
                });
                holder.Start();
                held.Wait();

                var givingUp = new AnsweringDialogHandler(InstallerMessageResult.Cancel);
                // Before answering Retry, this handler frees the mutex and waits for the holder
                // thread to end, so the retried check finds the installer free.
                var retrying = new AnsweringDialogHandler(InstallerMessageResult.Retry, () => { release.Set(); holder.Join(); });

                // givingUp must run first, because the retrying handler releases the mutex for
                // good. Cancel ends the check with false, while Retry succeeds on the second look.
                Assert.False(new MsiOperator(givingUp).EnsureWindowsInstallerNotRunning());
                Assert.True(new MsiOperator(retrying).EnsureWindowsInstallerNotRunning());
                Assert.Equal(DialogType.InstallationInProgress, Assert.Single(givingUp.Asked));
                Assert.Equal(DialogType.InstallationInProgress, Assert.Single(retrying.Asked));
            }
        }
    }

    /// <summary>
    /// A dialog handler for tests: it records each dialog type, runs beforeAnswer if one was given,
    /// and then returns the same answer for every request.
    /// </summary>
    internal class AnsweringDialogHandler : DialogHandlerBase
    {
        private readonly InstallerMessageResult answer;
        private readonly Action beforeAnswer;

        public AnsweringDialogHandler(InstallerMessageResult answer, Action beforeAnswer = null)
        {
            this.answer = answer;
            this.beforeAnswer = beforeAnswer;
        }

        /// <summary>
        /// Holds the dialog types in request order, one entry per OnDialogRequest call.
        /// </summary>
        public List<DialogType> Asked { get; } = new List<DialogType>();

        public override InstallerMessageResult OnDialogRequest(string message, DialogType dialogType, InstallerMessageButtons buttons)
        {
            this.Asked.Add(dialogType);
            // This runs on every request, not only the first.
            this.beforeAnswer?.Invoke();
            return this.answer;
        }
    }
}
