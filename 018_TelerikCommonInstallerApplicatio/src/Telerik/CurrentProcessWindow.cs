using System;
using System.Diagnostics;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik
{
    /// <summary>
    /// Brings this program's main window back to the front (restoring it when minimized), as after the sign-in
    /// in the browser. Off Windows there is no such window to raise and it does nothing.
    /// </summary>
    public class CurrentProcessWindow : ICurrentProcessWindow
    {
        public void ShowWindow()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }

            var handle = Process.GetCurrentProcess().MainWindowHandle;
            if (NativeMethods.IsIconic(handle))
            {
                NativeMethods.ShowWindowAsync(handle, NativeMethods.SwRestore);
            }

            NativeMethods.SetForegroundWindow(handle);
        }
    }
}
