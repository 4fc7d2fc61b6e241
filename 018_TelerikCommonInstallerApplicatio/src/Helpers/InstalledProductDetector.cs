/*
 * Filters a supplied set of product versions down to those whose install info reports Installed.
 * GetInstallationState re-detects each package's state on every call. The source sequence is
 * enumerated again each time, and the result is a new array.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using Telerik.CommonInstaller.Application.DataModel;
    using Telerik.CommonInstaller.Detection;

    public class InstalledProductDetector
    {
        private IEnumerable<ProductVersion> productVersions;

        internal InstalledProductDetector(IEnumerable<ProductVersion> productVersions)
        {
            this.productVersions = productVersions;
        }

        public virtual IList<ProductVersion> GetInstalledVersions()
        {
            var installedProducts = productVersions.Where(p => p.InstallInfo.GetInstallationState() == InstallationState.Installed).ToArray();

            return installedProducts;
        }
    }
}
