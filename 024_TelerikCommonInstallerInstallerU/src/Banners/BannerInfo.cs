/*
 * Immutable holder for the banner image sources to show and the interval between switching them,
 * built by BannerRetriever from the banners XML or from its default.
 */
using System.Collections.Generic;

namespace Telerik.CommonInstaller.InstallerUIBase.Banners
{
    public class BannerInfo
    {
        private readonly IList<string> banners;
        private readonly int iterationInterval;

        public BannerInfo(IList<string> banners, int iterationInterval)
        {
            this.banners = banners;
            this.iterationInterval = iterationInterval;
        }

        public int IterationInterval
        {
            get { return iterationInterval; }
        }

        public IList<string> BannerImageSources
        {
            get { return banners; }
        }
    }
}
