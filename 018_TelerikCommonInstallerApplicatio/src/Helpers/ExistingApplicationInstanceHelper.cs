/*
 * Looks for another running process with the same name as the current one and brings its main
 * window forward, restoring it first if it is minimized; returns false when no other copy is
 * found.
 */
using System.Diagnostics;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public static class ExistingApplicationInstanceHelper
    {
        public static bool TryActivateExistingInstance()
        {
            var current = Process.GetCurrentProcess();
            foreach (var process in Process.GetProcessesByName(current.ProcessName))
            {
                // Only the first other process found is handled, because both branches below
                // return from inside the loop.
                if (process.Id != current.Id)
                {
                    if (NativeMethods.IsIconic(process.MainWindowHandle))
                    {
                        return NativeMethods.ShowWindowAsync(process.MainWindowHandle, NativeMethods.SwRestore);
                    }

                    return NativeMethods.SetForegroundWindow(process.MainWindowHandle);
                }
            }

            return false;
        }
    }
}
