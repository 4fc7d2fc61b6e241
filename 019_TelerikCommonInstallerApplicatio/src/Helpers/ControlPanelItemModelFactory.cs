/*
 * Turns a flat list of raw product-version records into Control Panel item models, one per product
 * code. Records are grouped by code, and for each group one version is chosen as the latest, by
 * license type and then launch date. That version decides whether the license counts as active.
 * Each version is wrapped in a ProductVersionBase built from product details and the install
 * strategy fetched from the ProductInfoService singletons, and all versions of a product share one
 * InstalledProductDetector. Products whose install packages include a Sitefinity installer get the
 * Sitefinity model, the only one that receives the password and email.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.ControlPanel.DataModel;
using Telerik.CommonInstaller.Application.ControlPanel.Services;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Exceptions;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.ControlPanel.Helpers
{
    /// <summary>
    /// Factory class for creation of all ControlPanelItemModels.
    /// </summary>
    internal class ControlPanelItemModelFactory
    {
        /// <summary>
        /// Gets all control panel item models.
        /// </summary>
        /// <returns>The control panel items.</returns>
        public IList<ControlPanelItemModel> GetControlPanelItemModels(
            IList<RawProductVersion> productVersionLicenses,
            string password,
            string email)
        {
            var controlPanelItemModels = new List<ControlPanelItemModel>();

            // Records are grouped by product code. For example, records A v1, B v1 and A v2 yield
            // two models: A with both its versions and B with one. An empty input gives an empty
            // list.
            var productCodes = productVersionLicenses
                .Select(p => p.ProductCode)
                .Distinct()
                .ToArray();

            foreach (var productCode in productCodes)
            {
                var versionsForProduct = productVersionLicenses
                    .Where(x => x.ProductCode == productCode)
                    .ToArray();

                controlPanelItemModels.Add(
                    GetControlPanelItemModel(
                    versionsForProduct,
                    password,
                    email));
            }

            return controlPanelItemModels;
        }

        /// <summary>
        /// Gets the control panel item model.
        /// </summary>
        /// <param name="productVersionsPerProductCode">The product versions per product code.</param>
        internal ControlPanelItemModel GetControlPanelItemModel(
            IList<RawProductVersion> productVersionsPerProductCode,
            string password,
            string email)
        {
            // Versions rank first by license type through LicenseTypeComparer, descending, and
            // then by launch date, newest first. The top one becomes the item's latest version.
            var latestVersion = productVersionsPerProductCode
                .OrderByDescending(x => x.LicenseType, new LicenseTypeComparer())
                .ThenByDescending(x => x.LaunchDate)
                .FirstOrDefault();

            // FirstOrDefault returns null only for an empty list, so this throws when a product
            // code has no versions. Groups built in GetControlPanelItemModels always hold at least
            // one.
            if (latestVersion == null)
            {
                throw new WebSiteDataInconsistentException("Product must have at least one non purchase license.");
            }

            // The license is active only if the chosen version is purchased and no trial version
            // was launched after it. For example, a purchased version followed by a newer trial
            // gives false.
            var isLicenseActive = latestVersion.LicenseType == LicenseType.Purchased && !productVersionsPerProductCode.Any(
                v => v.LicenseType == LicenseType.InTrial &&
                    v.LaunchDate > latestVersion.LaunchDate);

            // The detector is built from every version of this product, and the same instance is
            // shared by the item and all its sub-items.
            var upgradeHelper = this.CreateUpgradeHelper(productVersionsPerProductCode);

            // Sub-items are listed with the newest launch date first, regardless of license type.
            var allVersions = productVersionsPerProductCode
                .OrderByDescending(v => v.LaunchDate)
                .ToArray();

            return this.CreateControlPanelItemModel(latestVersion, allVersions, isLicenseActive, upgradeHelper, password, email);
        }

        /// <summary>
        /// Gets the product details.
        /// </summary>
        /// <param name="productCode">The product code.</param>
        protected virtual ProductDetails GetProductDetails(string productCode)
        {
            // This method is virtual so a derived class can supply product details without the
            // service singleton.
            var productDetailsServiceModel =
                ProductInfoService.ProductInfoService.Instance.GetProductDetails(productCode);

            var productDetailsItemModel = new ProductDetails(productDetailsServiceModel);

            return productDetailsItemModel;
        }

        /// <summary>
        /// Creates the upgrade helper.
        /// </summary>
        /// <param name="productVersionsPerProductCode">The product versions per product code.</param>
        protected virtual InstalledProductDetector CreateUpgradeHelper(IList<RawProductVersion> productVersionsPerProductCode)
        {
            // The Select is deferred, so each version base, with its service lookups, is built
            // only when the sequence is enumerated.
            var allVersionBases = productVersionsPerProductCode.Select(p => this.CreateProductVersionBase(p));
            var upgradeHelper = new InstalledProductDetector(allVersionBases);
            return upgradeHelper;
        }

        private const string SitefinityProductName = "Sitefinity";

        private ControlPanelItemModel CreateControlPanelItemModel(
            RawProductVersion latestRawVersion,
            IEnumerable<RawProductVersion> allVersions,
            bool isLicenseActive,
            InstalledProductDetector upgradeHelper,
            string password,
            string email)
        {
            // Each CreateProductVersionBase call queries the product details and install strategy
            // services again, so one item triggers a lookup for the latest version plus one for
            // every version.
            var versionBase = CreateProductVersionBase(latestRawVersion);
            var subItemVersion = CreateControlPanelSubItemModel(versionBase, upgradeHelper);

            var versionBases = allVersions.Select(v => CreateProductVersionBase(v)).ToArray();
            var productDetails = this.GetProductDetails(latestRawVersion.ProductCode);
            var latestVersion =
                new ProductVersionDetector(latestRawVersion.InstallInfo, upgradeHelper, new RelatedInstallationsDetector());

            // Each family name must match a ProductFamily member exactly; otherwise Enum.Parse
            // throws ArgumentException.
            var productFamilies =
                productDetails.ProductFamilies.Select(x => (ProductFamily)Enum.Parse(typeof(ProductFamily), x)).ToArray();

            // This sequence is deferred, so sub-item models are created when it is enumerated, and
            // created again on each enumeration.
            var controlPanelSubItems = versionBases.Select(v => CreateControlPanelSubItemModel(v, upgradeHelper));

            var isProductSitefinity = this.CheckIsProductSitefinity(versionBase);
            
            // Only the Sitefinity model receives the password and email; other products use the
            // generic factory method without them.
            if (isProductSitefinity)
            {
                return new ControlPanelSitefinityItemModel(
                    productDetails,
                    subItemVersion,
                    controlPanelSubItems,
                    isLicenseActive,
                    latestVersion,
                    productFamilies,
                    password,
                    email);
            }

            return ControlPanelItemModel.Create(
                productDetails,
                subItemVersion,
                controlPanelSubItems,
                isLicenseActive,
                latestVersion,
                productFamilies);
        }

        private ControlPanelSubItemModel CreateControlPanelSubItemModel(
            ProductVersionBase productVersionBase,
            InstalledProductDetector upgradeHelper)
        {
            var model = new ControlPanelSubItemModel(productVersionBase, upgradeHelper, new RelatedInstallationsDetector());
            return model;
        }

        private ProductVersionBase CreateProductVersionBase(RawProductVersion productVersion)
        {
            var productDetailsItemModel = GetProductDetails(productVersion.ProductCode);

            var installStrategy = this.GetProductInstallStrategy(productVersion.ProductCode);

            var productVersionBase = new ProductVersionBase(
                productDetailsItemModel.Name,
                productDetailsItemModel.Description,
                productDetailsItemModel.ProductCode,
                productDetailsItemModel.ProductGroup,
                productDetailsItemModel.ProductImage,
                productVersion.Version,
                productVersion.LaunchDate,
                productVersion.LicenseType,
                productVersion.InstallInfo,
                installStrategy);

            return productVersionBase;
        }

        private IInstallStrategy GetProductInstallStrategy(string productCode)
        {
            var installStrategy = ProductInfoService.ProductInstallStrategyService.Instance.GetProductInstallStrategy(productCode);
            return installStrategy;
        }

        private bool CheckIsProductSitefinity(ProductVersionBase productVersionBase)
        {
            // A product counts as Sitefinity when any install package's installer name equals
            // "Sitefinity" exactly, with a case-sensitive string comparison.
            var sitefinityInstallPackage = productVersionBase.InstallInfo.InstallPackages.FirstOrDefault(
                ip => ip.Installer.Name == SitefinityProductName);

            return sitefinityInstallPackage != null;
        }
    }
}
