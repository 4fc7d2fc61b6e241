/*
 * Extends the base product version with the data the web installer's product list needs. That is
 * whether a product starts checked, whether it is suggested, which product codes it suggests, and
 * its home page link. Everything is set once in the constructor and can only be read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.DataModel.WebInstaller
{
    public class WebInstallerProductVersion : ProductVersionBase
    {
        /// <summary>
        /// Forwards the shared fields to the base in a different order from its own parameters. The
        /// home page link and the three selection values are kept in this class.
        /// </summary>
        public WebInstallerProductVersion(
            string name,
            string description,
            string homePageLink,
            string productCode,
            string productImageFileName,
            bool checkedByDefault,
            bool isProductSuggested,
            IList<string> suggestedProducts,
            string productGroup,
            string productVersion,
            DateTime launchDate,
            LicenseType licenseType,
            IInstallInfo product,
            IInstallStrategy installStrategy)
            : base(
                name,
                description,
                productCode,
                productGroup,
                productImageFileName,
                productVersion,
                launchDate,
                licenseType,
                product,
                installStrategy)
        {
            this.IsCheckedByDefault = checkedByDefault;
            this.IsProductSuggested = isProductSuggested;
            // A read-only view over the caller's list rather than a copy. A null list throws
            // ArgumentNullException.
            this.SuggestedProductCodes = new ReadOnlyCollection<string>(suggestedProducts);
            this.HomePageLink = homePageLink;
        }

        public virtual bool IsCheckedByDefault { get; private set; }

        public virtual bool IsProductSuggested { get; private set; }

        public IList<string> SuggestedProductCodes { get; private set; }

        public bool Mandatory { get; private set; }

        public string HomePageLink { get; private set; }
    }
}
