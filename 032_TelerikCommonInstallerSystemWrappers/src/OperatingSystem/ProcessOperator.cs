/*
 * Starts a process from the given path and arguments with the window and shell-execute flags
 * applied, and returns without waiting for it or keeping the Process handle.
 */
using System.Diagnostics;

namespace Telerik.CommonInstaller.SystemWrappers.OperatingSystem
{
    public class ProcessOperator : IProcessOperator
    {
        public void Start(string arguments, bool createNoWindow, string processPath, bool useShellExecute, ProcessWindowStyle windowStyle)
        {
            var startInfo = new ProcessStartInfo(processPath, arguments)
            {
                CreateNoWindow = createNoWindow,
                UseShellExecute = useShellExecute,
                WindowStyle = windowStyle
            };

            Process.Start(startInfo);
        }
    }
}
