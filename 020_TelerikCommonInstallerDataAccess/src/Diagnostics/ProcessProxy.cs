/*
 * Starts a program for the user. On Windows the code means it to run un-elevated, as the desktop
 * shell's user, even when the installer runs elevated; that needs the shell's token (Win32), which
 * this machine does not have, so the program is started the ordinary way, as the current user.
 */
using System.Diagnostics;

namespace Telerik.Diagnostics
{
    public class ProcessProxy : IProcessProxy
    {
        public void RunAsShellUser(string exePath, string arguments)
        {
            Process.Start(new ProcessStartInfo(exePath, arguments) { UseShellExecute = false });
        }
    }
}
