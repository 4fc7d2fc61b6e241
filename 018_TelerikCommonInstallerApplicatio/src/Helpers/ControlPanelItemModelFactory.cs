using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector;

namespace Telerik.CommonInstaller.Application.Helpers
{
    /// <summary>
    /// Makes the control panel's item models out of a product collection: one per product, its versions newest
    /// first. The latest version is the one of the highest licence, the newest of those; the latest stable and
    /// beta are the newest of their stage. A purchased licence is active unless a trial came out after it.
    /// </summary>
    public class ControlPanelItemModelFactory
    {
        public IList<ControlPanelItemModel> GetControlPanelItemModels(ProductCollection productCollection)
        {
            return productCollection.Products.Select(this.GetControlPanelItemModel).ToList();
        }

        private ControlPanelItemModel GetControlPanelItemModel(ProductWithVersions product)
        {
            var versions = product.Versions.OrderByDescending(v => v.LaunchDate).ToArray();
            var installedProductDetector = new InstalledProductDetector(versions);
            var relatedInstallationsDetector = new RelatedInstallationsDetector();

            var subItems = versions.Select(v => new ControlPanelSubItemModel(v, installedProductDetector, relatedInstallationsDetector)).ToList();

            var latestVersion = subItems
                .OrderByDescending(s => s.LicenseType, new LicenseTypeComparer())
                .ThenByDescending(s => s.LaunchDate)
                .First();
            var latestStableVersion = subItems.FirstOrDefault(s => s.ProductVersion.DevelopmentStage == DataModels.DevelopmentStage.GeneralAvailability);
            var latestBetaVersion = subItems.FirstOrDefault(s => s.ProductVersion.DevelopmentStage == DataModels.DevelopmentStage.Beta);

            var isLicenseActive = latestVersion.LicenseType == LicenseType.Purchase
                && !versions.Any(v => v.LicenseType == LicenseType.Trial && v.LaunchDate > latestVersion.LaunchDate);

            var productVersionDetector = new ProductVersionDetector(latestVersion.ProductVersion.InstallInfo, installedProductDetector, relatedInstallationsDetector);

            ProductFamily productFamily;
            Enum.TryParse(product.Details.ProductFamily, true, out productFamily);

            return ControlPanelItemModel.Create(product.Details, latestVersion, latestStableVersion, latestBetaVersion, subItems, isLicenseActive, productVersionDetector, productFamily);
        }
    }
}
