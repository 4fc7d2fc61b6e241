/*
 * Rotates through banner sources on a dispatcher timer and exposes the current one as
 * CurrentBannerSource. It raises PropertyChanged on each tick so that bound views refresh. Nothing
 * advances until Start is called, and Stop pauses the rotation at the current banner.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Banners
{
    public class BannerIterator : ViewModelBase
    {
        private readonly DispatcherTimer timer;
        private readonly IList<string> banners;
        private readonly int iterationInterval;
        private int counter;

        public BannerIterator(IEnumerable<string> banners, int iterationInterval, Dispatcher mainDispatcher)
        {
            // The sources are copied into a new list, so later changes to the caller's collection
            // do not affect the rotation.
            this.banners = new List<string>(banners);
            this.iterationInterval = iterationInterval;

            // The interval is read as milliseconds, so 20000 gives a 20-second tick. The ticks are
            // raised on the given dispatcher's thread.
            this.timer = new DispatcherTimer(
                DispatcherPriority.Normal,
                mainDispatcher)
            {
                Interval = new System.TimeSpan(0, 0, 0, 0, this.iterationInterval)
            };
            this.timer.Tick += this.IterateBanners;
        }

        private void IterateBanners(object sender, System.EventArgs args)
        {
            if (this.banners.Count == 0)
            {
                return;
            }

            // The index wraps past the last banner, so with 3 banners it runs 0, 1, 2, 0. With an
            // empty list the method returns early, which avoids a modulo by zero.
            this.counter = (this.counter + 1) % this.banners.Count;
            this.RaisePropertyChanged("CurrentBannerSource");
        }

        public string CurrentBannerSource
        {
            get
            {
                if (this.banners.Count > 0)
                {
                    return this.banners[this.counter];
                }
                else
                {
                    return null;
                }
            }
        }

        public void Start()
        {
            this.timer.Start();
        }

        public void Stop()
        {
            this.timer.Stop();
        }
    }
}
