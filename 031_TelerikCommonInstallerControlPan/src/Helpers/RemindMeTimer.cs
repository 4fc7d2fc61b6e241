/*
 * Wraps one process-wide System.Timers.Timer behind a lazily created singleton; handlers added to
 * Elapsed go straight onto the inner timer, and nothing fires until Start is called.
 */
using System.Timers;

namespace Telerik.CommonInstaller.ControlPanel.Notifier.Helpers
{
    internal class RemindMeTimer
    {
        /// <summary>
        /// Timer interval in milliseconds: 3,600,000 ms is one hour.
        /// </summary>
        private const int TimeToRemind = 3600000;
        private static object syncRoot = new object();
        private static RemindMeTimer instance;
        private readonly Timer timer;

        public event ElapsedEventHandler Elapsed
        {
            add
            {
                this.timer.Elapsed += value;
            }

            remove
            {
                this.timer.Elapsed -= value;
            }
        }

        private RemindMeTimer()
        {
            // AutoReset keeps its default of true, so Elapsed repeats each hour on a thread-pool
            // thread until Stop is called.
            this.timer = new Timer(TimeToRemind);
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
            this.timer.Start();
        }

        public void Stop()
        {
            this.timer.Stop();
        }
    }
}
