/*
 * Pairs a process name to look for among running processes with the application name shown to the
 * user when that process is found.
 */
namespace Telerik.CommonInstaller.InstallerUIBase.InterferingProcesses
{
    public class InterferingProcessInfo
    {
        public InterferingProcessInfo(string processName, string applicationName)
        {
            this.ProcessName = processName;
            this.ApplicationName = applicationName;
        }

        public string ProcessName { get; private set; }

        public string ApplicationName { get; private set; }
    }
}
