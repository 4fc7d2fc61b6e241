/*
 * Turns product codes into banner image URIs. It picks the banners whose product lists contain any
 * of the requested codes and formats each file name into a site-of-origin pack URI. It then keeps
 * only the URIs the checker can open. When no URI is left, or when anything throws, it falls back
 * to the single generic banner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.DataModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Banners
{
    public class BannerSourcesRetriever
    {
        private const string BannerSourceFormatString = "pack://siteoforigin:,,,/Resources/ProductBanners/{0}";
        
        private static readonly string[] GenericBannerImageSources = { "/Telerik.CommonInstaller.InstallerUIBase;component/Images/GenericBanner.jpg" };

        private readonly IEnumerable<Banner> banners;
        private readonly HandledErrorMetricsReporter handledErrorsReporter;
        private readonly ResourceExistanceChecker resourceExistanceChecker;

        public BannerSourcesRetriever(IEnumerable<Banner> banners) 
            : this(banners, new HandledErrorMetricsReporter(), new ResourceExistanceChecker())
        {
        }

        public BannerSourcesRetriever(IEnumerable<Banner> banners, HandledErrorMetricsReporter handledErrorsReporter, ResourceExistanceChecker resourceExistanceChecker)
        {
            this.banners = banners;
            this.handledErrorsReporter = handledErrorsReporter;
            this.resourceExistanceChecker = resourceExistanceChecker;
        }

        public IEnumerable<string> GetBannerImageSources(IEnumerable<string> productCodes)
        {
            try
            {
                // The query is lazy, so GetBanners runs here but the formatting and existence
                // checks run only when the result is enumerated. That happens first in the Any
                // check and again on every later enumeration by the caller.
                var bannerSources =
                    this.GetBanners(productCodes)
                        .Select(b => string.Format(BannerSourceFormatString, b.FileName))
                        .Where(b => this.resourceExistanceChecker.Exists(b));
                           
                // An empty productCodes sequence, or banners whose files all fail the check, end
                // up with the generic banner.
                if (!bannerSources.Any())
                {
                    bannerSources = GenericBannerImageSources;
                }

                return bannerSources;
            }
            catch (Exception ex)
            {
                // The failure is reported under the name "BannerRetrievingError" without awaiting
                // the report, and the generic banner is returned.
                this.handledErrorsReporter.ReportAsync(ex, "BannerRetrievingError");

                return GenericBannerImageSources;
            }
        }

        private IEnumerable<Banner> GetBanners(IEnumerable<string> productCodes)
        {
            var matchingBanners = new List<Banner>();
            foreach (var productCode in productCodes)
            {
                // Codes match case-insensitively under the invariant culture, so "ui" matches a
                // banner listing "UI".
                var productBanners = 
                    this.banners.Where(b => b.Products.Any(pc => pc.Equals(productCode, StringComparison.InvariantCultureIgnoreCase)));
                matchingBanners.AddRange(productBanners);
            }

            // A banner linked to several of the requested codes is added once per code, and
            // Distinct collapses those repeats.
            return matchingBanners.Distinct();
        }
    }
}
