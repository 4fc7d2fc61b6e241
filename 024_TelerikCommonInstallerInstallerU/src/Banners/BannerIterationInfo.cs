/*
 * Pairs a sequence of banner image sources, kept as given and not copied, with an iteration
 * interval that is always 20000, whatever the caller passes in.
 */
using System.Collections.Generic;

namespace Telerik.CommonInstaller.InstallerUIBase.Banners
{
    public class BannerIterationInfo
    {
        private const int DefaultIterationInterval = 20000;

        public BannerIterationInfo(IEnumerable<string> bannerImageSources)
        {
            this.BannerImageSources = bannerImageSources;
        }

        public int IterationInterval => DefaultIterationInterval;

        public IEnumerable<string> BannerImageSources { get; private set; }
    }
}
