/*
 * Contract for the actions that change the machine or the installer session: logging, install,
 * uninstall, and choosing the UI.
 */
using Microsoft.Deployment.WindowsInstaller;

namespace Telerik.CommonInstaller.MsiWrappers.WindowsInstaller
{
    public interface IWindowsInstallerOperator
    {
        void EnableLog(InstallLogModes logModes, string logFile, bool append, bool flushEveryLine);

        void InstallProduct(string packagePath, string commandLine);

        void UninstallProduct(string productCode, string commandLine);

        /// <summary>
        /// Returns the previously set handler, which a caller can pass back to restore the old UI.
        /// </summary>
        ExternalUIHandler SetExternalUI(ExternalUIHandler uiHandler, InstallLogModes messageFilter);

        InstallUIOptions SetInternalUI(InstallUIOptions uiOptions);
    }
}
