/*
 * Starts an executable with arguments, window options and a shell-execute setting chosen by the
 * caller.
 */
using System.Diagnostics;

namespace Telerik.CommonInstaller.SystemWrappers.OperatingSystem
{
    public interface IProcessOperator
    {
        void Start(string arguments, bool createNoWindow, string processPath, bool useShellExecute, ProcessWindowStyle windowStyle);
    }
}
