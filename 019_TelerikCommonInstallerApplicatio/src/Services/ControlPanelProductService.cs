/*
 * Builds the control panel's item models from the product versions that the service returns for
 * the current user's credential. GetControlPanelItemModels runs the work through
 * ProductService.CatchAndRethrow. The private method fetches versions from the
 * ProductVersionServiceWrapper singleton and converts each one into an immutable RawProductVersion
 * holding its code, version, application-layer license type, subscription date and install info.
 * It then hands that array, with the password and email, to a new ControlPanelItemModelFactory.
 * RawProductVersion keeps these values in readonly fields that are set once in its constructor.
 */
using Telerik.CommonInstaller.Application.ControlPanel.DataModel;
using Telerik.CommonInstaller.Application.ControlPanel.Helpers;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.ProductVersionService;
using Telerik.WebSite.DataContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using LicenseType = Telerik.CommonInstaller.Application.DataModel.LicenseType;

namespace Telerik.CommonInstaller.Application.ControlPanel.Services
{
    /// <summary>
    ///     Used to retrieve all product informations.
    /// </summary>
    public static class ControlPanelProductService
    {
        public static IList<ControlPanelItemModel> GetControlPanelItemModels(string password, string email)
        {
            return ProductService.CatchAndRethrow(() => GetControlPanelItemModelsPrivate(password, email));
        }

        /// <summary>
        /// Versions are fetched with AuthenticationService's current credential, not with the
        /// password and email arguments; those two only reach the factory.
        /// </summary>
        private static IList<ControlPanelItemModel> GetControlPanelItemModelsPrivate(string password, string email)
        {
            ProductVersionWithLicense[] productVersions = ProductVersionServiceWrapper.Instance.GetVersions(AuthenticationService.Instance.CurrentUserCredential);
            // ToArray makes the conversion run right here, inside the CatchAndRethrow wrapper,
            // rather than lazily inside the factory; the subscription date becomes the launch
            // date.
            var rawProductVersions = productVersions.Select(
                x => new RawProductVersion(x.ProductCode, x.ProductVerion, x.LicenseType.GetApplicationLayerLicenseType(), x.SubscriptionDate, ProductService.CreateProductInstallInfo(x))).
                ToArray();
            var controlPanelItemModelFactory = new ControlPanelItemModelFactory();
            return controlPanelItemModelFactory.GetControlPanelItemModels(rawProductVersions, password, email);
        }
    }

    /// <summary>
    /// A PODO that represents a product version and free of any dependencies.
    /// </summary>
    sealed class RawProductVersion
    {
        private readonly string productCode;
        private readonly string version;
        private readonly LicenseType licenseType;
        /// <summary>
        /// Holds the service's SubscriptionDate, as passed in by GetControlPanelItemModelsPrivate.
        /// </summary>
        private readonly DateTime launchDate;
        private readonly IInstallInfo installInfo;

        public RawProductVersion(string productCode, string productVersion, LicenseType licenseType, DateTime launchDate, IInstallInfo installInfo)
        {
            this.productCode = productCode;
            this.version = productVersion;
            this.licenseType = licenseType;
            this.launchDate = launchDate;
            this.installInfo = installInfo;
        }

        public string ProductCode { get { return this.productCode; } }

        public string Version { get { return this.version; } }

        public LicenseType LicenseType { get { return this.licenseType; } }

        public DateTime LaunchDate { get { return this.launchDate; } }

        public IInstallInfo InstallInfo { get { return this.installInfo; } }
    }
}
