/*
 * Holds a read-only record of one product's name, version, code and install location.
 */
using System;

namespace Telerik.CommonInstaller.MsiWrappers.WindowsInstaller
{
    public class ProductInstallation
    {
        public ProductInstallation(string productName, Version productVersion, string productCode, bool isInstalled, string installLocation)
        {
            // A version is required only for an installed product; for example, isInstalled false
            // with a null productVersion is accepted.
            if (isInstalled && productVersion == null)
            {
                throw new ArgumentNullException("productVersion", "productVersion cannot be null if product is installed.");
            }

            this.ProductName = productName;
            // A null or empty code leaves ProductCode as Guid.Empty, while a string that is not a
            // GUID makes the Guid constructor throw.
            if (!string.IsNullOrEmpty(productCode))
            {
                this.ProductCode = new Guid(productCode);
            }

            this.ProductVersion = productVersion;
            this.IsInstalled = isInstalled;
            this.InstallLocation = installLocation;
        }

        public virtual Version ProductVersion { get; private set; }

        public virtual bool IsInstalled { get; private set; }

        public string ProductName { get; private set; }

        public Guid ProductCode { get; private set; }

        public string InstallLocation { get; private set; }
    }
}
