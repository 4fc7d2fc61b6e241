/*
 * Lookup contract for installed products and features, answering with the local wrapper types
 * rather than library ones.
 */
using System.Collections.Generic;
using Microsoft.Deployment.WindowsInstaller;

namespace Telerik.CommonInstaller.MsiWrappers.WindowsInstaller
{
    public interface IWindowsInstallerDetector
    {
        ProductInstallation GetProduct(string productCode);

        /// <summary>
        /// Takes an upgrade code, not a product code.
        /// </summary>
        IEnumerable<ProductInstallation> GetRelatedProducts(string upgradeCode);

        FeatureInstallation GetFeature(string featureId, string productCode);
    }
}
