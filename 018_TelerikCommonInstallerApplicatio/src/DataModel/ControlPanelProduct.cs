/*
 * Builds a fixed product entry for the control panel utility. It is free and sits in the utilities
 * group, and its license is flagged as hidden. Its install info holds the one package whose id is
 * the control panel package id. That package comes from the shared base installer info repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Installation;
using Telerik.CommonInstaller.ProductInfoService;

namespace Telerik.CommonInstaller.Application.DataModel
{
    public class ControlPanelProduct : ProductVersionBase
    {
        private const string UtilityGroupName = "UTILITIES";
        private const string ControlPanelPackageId = "ControlPanelPackage";

        private const string ProductName = "Telerik Control Panel";
        private const string ProductCode = "CP";

        /// <summary>
        /// The launch date is the moment of construction. The image file name and version are
        /// passed as null.
        /// </summary>
        public ControlPanelProduct()
            : base(
                ProductName,
                string.Empty,
                ProductCode,
                UtilityGroupName,
                null,
                null,
                DateTime.Now,
                LicenseType.Free,
                CreateControlPanelInstallInfo(),
                InstallStrategy.CreateDefault(ProductCode))
        {
            this.ShouldHideLicense = true;
        }

        /// <summary>
        /// Reads the repository singleton while the constructor runs. Single throws unless exactly
        /// one package has that id, so a missing or duplicated entry makes construction fail.
        /// </summary>
        private static ProductInstallInfo CreateControlPanelInstallInfo()
        {
            InstallerInfoRepository baseRepository = ProductInfoService.ProductInfoService.Instance.BaseInstallerInfoRepository;

            InstallPackage controlPanelPackage = baseRepository.InstallPackages.Single(x => x.Id == ControlPanelPackageId);

            ProductInstallInfo info = new ProductInstallInfo(new List<DataModels.Interfaces.IInstallPackage> { controlPanelPackage });

            return info;
        }
    }
}
