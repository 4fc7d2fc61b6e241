/*
 * Checks whether Windows Installer is running another installation by probing the global mutex it
 * holds while executing, and lets the user retry or give up through the dialog handler.
 */
using Telerik.CommonInstaller.Installation.DialogHandler;
using System.Threading;

namespace Telerik.CommonInstaller.Installation.Helpers
{
    public class InstallationConcurrencyHelper
    {
        private const string WindowsInstallerMutex = @"Global\_MSIExecute";

        private readonly DialogHandlerBase dialogHandler;

        public InstallationConcurrencyHelper(DialogHandlerBase dialogHandler)
        {
            this.dialogHandler = dialogHandler;
        }

        /// <summary>
        /// Checks once, then asks the user after each check that finds the installer busy. Returns
        /// true as soon as a check finds it idle, and false when the user answers anything other
        /// than Retry.
        /// </summary>
        public bool EnsureWindowsInstallerNotRunning()
        {
            do
            {
                if (!this.CheckWindowsInstallerRunning())
                {
                    return true;
                }
            }
            while (this.dialogHandler.OnDialogRequest(
                @"Another installation is in progress. You must complete that installation before continuing this one.",
                DialogType.InstallationInProgress, InstallerMessageButtons.RetryCancel) ==
                InstallerMessageResult.Retry);

            return false;
        }

        private bool CheckWindowsInstallerRunning()
        {
            // https://stackoverflow.com/questions/229565/what-is-a-good-pattern-for-using-a-global-mutex-in-c
#pragma warning disable CA2000 // Dispose objects before losing scope
            using (var mutex = new Mutex(false, WindowsInstallerMutex))
#pragma warning restore CA2000 // Dispose objects before losing scope
            {
                bool locked = false;
                try
                {
                    // Waits up to one second. Getting the mutex means no installation holds it, so
                    // the method reports the installer as not running.
                    locked = mutex.WaitOne(1000);
                    return !locked;
                }
                catch (AbandonedMutexException)
                {
                    // An abandoned mutex is treated as the installer not running.
                    locked = true;
                    return false;
                }
                finally
                {
                    // The mutex is released only when this wait acquired it, so the check does not
                    // keep holding it.
                    if (locked)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }
    }
}
