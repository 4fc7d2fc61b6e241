/*
 * Forwards tracking and sync calls through IEqatecMetricsService to one analytics monitor, which
 * all members share. Create builds that monitor with automatic sync off and log saves filtered
 * out, or uses a do-nothing monitor if construction throws. Call Start before tracking. Stop ends
 * the monitor's use by stopping and disposing it. Before that, if tracking is enabled and
 * connectivity is still unknown, Stop forces a sync and waits a bounded time for a connectivity
 * change.
 */
using System.Threading;
using EQATEC.Analytics.Monitor;

namespace Telerik.CommonInstaller.Eqatec
{
    public class EqatecMetricsService : IEqatecMetricsService
    {
        /// <summary>
        /// Upper bound on Stop's wait: 10000 ms is 10 seconds.
        /// </summary>
        private const int TimeoutMilliseconds = 10000;

        private readonly IAnalyticsMonitor monitor;

        internal EqatecMetricsService(IAnalyticsMonitor monitor)
        {
            this.monitor = monitor;
        }

        /// <summary>
        /// Each accessor reads monitor.Status afresh, so Status must be non-null; Stop attaches a
        /// handler only after CheckMonitorStatusUnknown has seen a non-null Status.
        /// </summary>
        protected virtual event System.EventHandler<ConnectivityStatusChangedEventArgs> ConnectivityChanged
        {
            add
            {
                this.monitor.Status.ConnectivityChanged += value;
            }

            remove
            {
                this.monitor.Status.ConnectivityChanged -= value;
            }
        }

        public IAnalyticsMonitor Monitor
        {
            get
            {
                return this.monitor;
            }
        }

        public bool TrackingEnabled
        {
            get; protected set;
        }

        public static EqatecMetricsService Create(string appKey)
        {
            try
            {
                var storage = AnalyticsMonitorFactory.CreateStorage();
                var settings = AnalyticsMonitorFactory.CreateSettings(appKey);

                // Automatic synchronization is off, so ForceSync here and in Stop requests it
                // explicitly.
                settings.SynchronizeAutomatically = false;
                settings.StorageInterface = new ForgetfulAnalyticsStorage(storage);

                var monitor = AnalyticsMonitorFactory.Create(settings);

                return new EqatecMetricsService(monitor);
            }
            catch
            {
                // Any failure in the factory calls yields a service over the do-nothing monitor,
                // and later calls become no-ops.
                return new EqatecMetricsService(new AnalyticsMonitorNullObject());
            }
        }

        /// <summary>
        /// This flag only decides whether Stop waits; tracking calls are forwarded either way.
        /// </summary>
        public void SetTrackingEnabled(bool enabled)
        {
            this.TrackingEnabled = enabled;
        }

        public void Start()
        {
            this.monitor.Start();
        }

        public void Stop()
        {
            // For example, with tracking on and connectivity Unknown, Stop forces a sync and
            // blocks until connectivity changes or 10 seconds pass. Any other status, or a null
            // Status, goes straight to stopping.
            if (this.TrackingEnabled && this.CheckMonitorStatusUnknown())
            {
                using (AutoResetEvent autoReset = new AutoResetEvent(false))
                {
                    System.EventHandler<ConnectivityStatusChangedEventArgs> handler = (object o, ConnectivityStatusChangedEventArgs e) =>
                    {
                        autoReset.Set();
                    };

                    // The handler is attached before ForceSync so that a change raised during the
                    // sync still releases the wait.
                    this.ConnectivityChanged += handler;
                    try
                    {
                        this.monitor.ForceSync();
                        // A timeout makes WaitOne return false; the result is ignored and stopping
                        // proceeds.
                        autoReset.WaitOne(TimeoutMilliseconds);
                    }
                    finally
                    {
                        // Detaching here keeps the handler from calling Set on the AutoResetEvent
                        // after the using block disposes it.
                        this.ConnectivityChanged -= handler;
                    }
                }
            }

            this.monitor.Stop();
            this.monitor.Dispose();
        }

        public void ForceSync()
        {
            this.monitor.ForceSync();
        }

        public void TrackFeature(string feature)
        {
            this.monitor.TrackFeature(feature);
        }

        public void TrackFeatureStart(string feature)
        {
            this.monitor.TrackFeatureStart(feature);
        }

        public void TrackFeatureStop(string feature)
        {
            this.monitor.TrackFeatureStop(feature);
        }

        public void TrackFlow(string flow, string waypoint)
        {
            this.monitor.TrackFlow(flow, waypoint);
        }

        protected virtual bool CheckMonitorStatusUnknown()
        {
            return this.monitor.Status != null && this.monitor.Status.Connectivity == ConnectivityStatus.Unknown;
        }
    }
}
