/*
 * Each instance owns a folder under the temp path with a unique name and publishes that folder
 * through the MSI_STANDIN_DIR environment variable while it lives. Dispose clears the variable and
 * deletes the folder together with every package written into it.
 */
using System;
using System.IO;

namespace Telerik.CommonInstaller.Tests.P025
{
    /// <summary>
    /// Points the msi.dll stand-in (stubs/msi) at a fresh temporary product table and writes packages in its text format.
    /// </summary>
    public sealed class WindowsInstallerStandIn : IDisposable
    {
        public WindowsInstallerStandIn()
        {
            // A fresh GUID in the folder name keeps concurrent or leftover instances from sharing
            // a folder.
            this.Folder = Path.Combine(Path.GetTempPath(), "msi-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Folder);
            Environment.SetEnvironmentVariable("MSI_STANDIN_DIR", this.Folder);
        }

        public string Folder { get; }

        public string WritePackage(string productCode, string upgradeCode, string name, string version, string features)
        {
            // The file is named after the product, so two packages written with the same name
            // overwrite each other.
            var path = Path.Combine(this.Folder, name + ".msi");
            File.WriteAllLines(path, new[]
            {
                "ProductCode=" + productCode,
                "UpgradeCode=" + upgradeCode,
                "ProductName=" + name,
                "ProductVersion=" + version,
                "InstallLocation=" + Path.Combine(this.Folder, name),
                "Features=" + features,
            });
            return path;
        }

        public void Dispose()
        {
            // The environment variable is process-wide, so it is cleared before the folder goes,
            // so that nothing reads a deleted path.
            Environment.SetEnvironmentVariable("MSI_STANDIN_DIR", null);
            Directory.Delete(this.Folder, true);
        }
    }
}
