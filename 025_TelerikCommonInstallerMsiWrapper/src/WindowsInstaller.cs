/*
 * Implements both contracts by forwarding to the library's static Installer API and installation
 * classes, and converts library records into local wrappers. Logging and UI settings are
 * process-wide installer state, so EnableLog and the UI setters must be called before
 * InstallProduct or UninstallProduct for them to apply.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;

namespace Telerik.CommonInstaller.MsiWrappers.WindowsInstaller
{
    public class WindowsInstaller : IWindowsInstallerOperator, IWindowsInstallerDetector
    {
        public void EnableLog(InstallLogModes logModes, string logFile, bool append, bool flushEveryLine)
        {
            Installer.EnableLog(logModes, logFile, append, flushEveryLine);
        }

        public void InstallProduct(string packagePath, string commandLine)
        {
            Installer.InstallProduct(packagePath, commandLine);
        }

        public void UninstallProduct(string productCode, string commandLine)
        {
            // Uninstalls by setting the whole product to Absent at install level 0, the default
            // level. The command line carries extra property settings.
            Installer.ConfigureProduct(productCode, 0, InstallState.Absent, commandLine);
        }

        public ExternalUIHandler SetExternalUI(ExternalUIHandler uiHandler, InstallLogModes messageFilter)
        {
            return Installer.SetExternalUI(uiHandler, messageFilter);
        }

        public InstallUIOptions SetInternalUI(InstallUIOptions uiOptions)
        {
            return Installer.SetInternalUI(uiOptions);
        }

        public ProductInstallation GetProduct(string productCode)
        {
            var pi = new Microsoft.Deployment.WindowsInstaller.ProductInstallation(productCode);
            // The library returns the product code as a string, and the wrapper constructor parses
            // it back into a Guid.
            return new ProductInstallation(pi.ProductName, pi.ProductVersion, pi.ProductCode, pi.IsInstalled, pi.InstallLocation);
        }

        public IEnumerable<ProductInstallation> GetRelatedProducts(string upgradeCode)
        {
            // Products registered under the upgrade code that are not installed are dropped before
            // wrapping, so every result has IsInstalled true. Where and Select run lazily on each
            // enumeration.
            return Microsoft.Deployment.WindowsInstaller.ProductInstallation.GetRelatedProducts(upgradeCode)
                .Where(p => p.IsInstalled)
                .Select(p => new ProductInstallation(p.ProductName, p.ProductVersion, p.ProductCode, p.IsInstalled, p.InstallLocation));
        }

        public FeatureInstallation GetFeature(string featureId, string productCode)
        {
            return new FeatureInstallation(new Microsoft.Deployment.WindowsInstaller.FeatureInstallation(featureId, productCode));
        }
    }
}
