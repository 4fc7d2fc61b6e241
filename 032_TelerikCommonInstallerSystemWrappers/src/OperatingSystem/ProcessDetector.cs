/*
 * A process counts as running if any process on this machine has the given name, passed without an
 * extension.
 */
using System.Diagnostics;

namespace Telerik.CommonInstaller.SystemWrappers.OperatingSystem
{
    public class ProcessDetector : IProcessDetector
    {
        public bool DetectRunningProcess(string processName)
        {
            return Process.GetProcessesByName(processName).Length > 0;
        }
    }
}
