/*
 * Tells whether any process with a given name is running.
 */
namespace Telerik.CommonInstaller.SystemWrappers.OperatingSystem
{
    public interface IProcessDetector
    {
        bool DetectRunningProcess(string processName);
    }
}
