/*
 * Builds the set of banners from product versions. Each version's semicolon-separated
 * BannerFileNames are split, and a version with no names gets the default file names instead. Each
 * distinct file name becomes one Banner, whose product list collects the codes of every version
 * that uses that file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.DataModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Banners
{
    public class BannersFactory
    {
        private static readonly String[] DevToolsBannerFileNames = { "DevTools_B1.png", "DevTools_B2.png", "DevTools_B3.png" };
        
        private readonly IEnumerable<ProductVersion> productVersions;
        private readonly String[] defaultBannerFileNames;

        public BannersFactory(IEnumerable<ProductVersion> productVersions) : this(productVersions, DevToolsBannerFileNames)
        {
        }

        public BannersFactory(IEnumerable<ProductVersion> productVersions, String[] defaultBannerFileNames)
        {
            this.productVersions = productVersions;
            this.defaultBannerFileNames = defaultBannerFileNames;
        }

        public Banner[] Create()
        {
            List<Banner> banners = new List<Banner>();
            foreach (ProductVersion productVersion in this.productVersions)
            {
                // Empty entries are dropped, so "A.png;;B.png;" yields two names and an empty
                // string yields none, which then falls back to the defaults.
                String[] bannerFileNames = productVersion.BannerFileNames.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (bannerFileNames.Length == 0)
                {
                    bannerFileNames = this.defaultBannerFileNames;
                }

                foreach (string bannerFileName in bannerFileNames)
                {
                    // File names are compared case-sensitively, so "a.png" and "A.png" become two
                    // separate banners.
                    var banner = banners.FirstOrDefault(b => String.Equals(b.FileName, bannerFileName, StringComparison.InvariantCulture));
                    if (banner == null)
                    {
                        var newBanner = new Banner(bannerFileName, new[] { productVersion.Code });
                        banners.Add(newBanner);
                    }
                    else
                    {
                        // For example, versions X and Y that both have no file names produce three
                        // default banners, and each of them lists X and Y.
                        banner.Products.Add(productVersion.Code);
                    }
                }
            }

            return banners.ToArray();
        }
    }
}
