/*
 * Chooses the web page to open after an install or uninstall finishes, taking the links from an
 * IInstallationFinishedUrls source. Installed products are counted after any entry with the code
 * "CP" is dropped. One remaining product gets its own install page if the source has one, more
 * than one gets the multiple-products page, and none falls back to the general install page.
 * Uninstall yields a single URL but needs at least one product.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class FinishUrlSelector
    {
        private readonly IInstallationFinishedUrls websiteLinks;

        public FinishUrlSelector()
            : this(TelerikWebsiteLinks.Instance)
        {
        }

        /// <summary>
        /// Lets callers supply a different link source; the public constructor uses the shared
        /// TelerikWebsiteLinks instance.
        /// </summary>
        internal FinishUrlSelector(IInstallationFinishedUrls websiteLinks)
        {
            this.websiteLinks = websiteLinks;
        }

        public string SelectInstallUrl(IList<InstallFinishedUrlBuilder.ProductVersion> installedProducts)
        {
            if (SingleProductInstalled(installedProducts))
            {
                string productInstallUrl = websiteLinks.GetProductInstallUrl(GetSingleInstalledProductCode(installedProducts));
                // A null or empty product-specific page falls back to the general InstallUrl.
                if (!string.IsNullOrEmpty(productInstallUrl))
                {
                    return productInstallUrl;
                }

                return websiteLinks.InstallUrl;
            }

            if (MultipleProductsInstalled(installedProducts))
            {
                return websiteLinks.MultipleProductsInstallUrl;
            }

            // no finish URL for only CP installed. Always show the thank you page (InstallUrl).
            return websiteLinks.InstallUrl;
        }

        public string SelectUninstallUrl(IList<InstallFinishedUrlBuilder.ProductVersion> uninstalledProducts)
        {
            // The URL does not depend on which products were removed, only on there being at least
            // one.
            if (uninstalledProducts.Any())
            {
                return websiteLinks.UninstallUrl;
            }
            else
            {
                throw new InvalidOperationException("No products uninstalled.");
            }
        }

        private bool SingleProductInstalled(IList<InstallFinishedUrlBuilder.ProductVersion> installedProducts)
        {
            return FilterControlPanelProduct(installedProducts).Count == 1;
        }

        private string GetSingleInstalledProductCode(IList<InstallFinishedUrlBuilder.ProductVersion> installedProducts)
        {
            return FilterControlPanelProduct(installedProducts).Single().ProductCode;
        }

        private bool MultipleProductsInstalled(IList<InstallFinishedUrlBuilder.ProductVersion> installedProducts)
        {
            return FilterControlPanelProduct(installedProducts).Count > 1;
        }

        /// <summary>
        /// Each helper rebuilds this filtered list, and the match is case-sensitive. For example,
        /// [CP, X] becomes [X], which counts as a single product, while [CP] alone becomes empty.
        /// </summary>
        private IList<InstallFinishedUrlBuilder.ProductVersion> FilterControlPanelProduct(IList<InstallFinishedUrlBuilder.ProductVersion> installedProducts)
        {
            return installedProducts.Where(x => x.ProductCode != "CP").ToList();
        }
    }
}
