/*
 * Holds one process-wide timer, created lazily under a double-checked lock. Its Elapsed event is
 * forwarded so handlers attach straight to the underlying System.Timers.Timer, and nothing fires
 * until Start is called.
 */
using System.Timers;

namespace Telerik.CommonInstaller.ControlPanel.Notifier.Helpers
{
    internal class RemindMeTimer
    {
        /// <summary>
        /// The interval is in milliseconds, so 3600000 is one hour.
        /// </summary>
        private const int TimeToRemind = 3600000;
        private static object syncRoot = new object();
        private static RemindMeTimer instance;

        private readonly Timer timer;

        private RemindMeTimer()
        {
            timer = new Timer(TimeToRemind);
        }

        /// <summary>
        /// AutoReset keeps its default of true, so the event repeats each interval until Stop;
        /// handlers run on a thread-pool thread.
        /// </summary>
        public event ElapsedEventHandler Elapsed
        {
            add => timer.Elapsed += value;
            remove => timer.Elapsed -= value;
        }

        public static RemindMeTimer Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new RemindMeTimer();
                        }
                    }
                }

                return instance;
            }
        }

        public void Start()
        {
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }
    }
}
