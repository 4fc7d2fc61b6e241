/*
 * Wraps an Eqatec analytics client with installer-level tracking: app start and stop timings,
 * per-page timings, flow waypoints and authentication events. Nearly every call to the client goes
 * through SafeExecute, which reports failures asynchronously instead of letting them reach the
 * installer. The client starts in the constructor, and TrackAppStart and TrackAppStop bracket the
 * overall process timing. CurrentPage links TrackPageStart to the page that TrackAppStop closes.
 */
using System;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.Eqatec;

namespace Telerik.CommonInstaller.Application.Metrics
{
    /// <summary>
    /// An base class for MetricsService and MetricsServiceMock. Implements the methods declared in both.
    /// </summary>
    public class MetricsServiceBase : IMetricsServiceBase
    {
        #region Constructor/s

        /// <summary>
        /// Initialize a new instance of <see cref="MetricsServiceBase"/> class
        /// </summary>
        public MetricsServiceBase(IMetricsSettings settings, ITrackingConstantsBase trackingConstants, ICheckIsMetricsServiceActive metricsServiceActiveChecker)
            : this(Telerik.CommonInstaller.Eqatec.EqatecMetricsService.Create(settings.AppKey), settings, trackingConstants, metricsServiceActiveChecker, new HandledErrorMetricsReporter())
        {
        }

        /// <summary>
        /// Initialize a new instance of <see cref="MetricsServiceBase"/> class
        /// </summary>
        public MetricsServiceBase(
            IEqatecMetricsService eqatecMetricsService,
            IMetricsSettings settings,
            ITrackingConstantsBase trackingConstants,
            ICheckIsMetricsServiceActive metricsServiceActiveChecker,
            HandledErrorMetricsReporter metricsReporter)
        {
            this.metricsServiceActiveChecker = metricsServiceActiveChecker;
            this.eqatecMetricsService = eqatecMetricsService;
            this.metricsReporter = metricsReporter;
            this.aggregateFlow = settings.AggregateFlow;
            this.specificFlow = settings.SpecificFlow;
            this.trackingConstants = trackingConstants;

            // Start is called during construction, so the client is running before any Track call.
            // A failed start is reported, and construction still completes.
            SafeExecute(() => EqatecMetricsService.Start());
        }

        #endregion

        #region Protected properties

        protected IEqatecMetricsService EqatecMetricsService
        {
            get
            {
                return this.eqatecMetricsService;
            }
        }

        protected string CurrentPage
        {
            get;
            set;
        }

        protected bool AppStopTracked
        {
            get;
            set;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Sets whether the EqatecMetricsService should track (if metrics service is enabled)
        /// </summary>
        /// <param name="enabled">Tracking enable/disabled</param>
        public void SetTrackingEnabled(bool enabled)
        {
            // The registry check is repeated on every call, and tracking is on only when both it
            // and the caller agree. For example, enabled set to true with DisableAnalytics set to
            // 1 turns tracking off. This call is not wrapped in SafeExecute, so its exceptions
            // reach the caller.
            var isMetricsServiceActive = this.metricsServiceActiveChecker.CheckIsMetricsServiceActive();
            EqatecMetricsService.SetTrackingEnabled(isMetricsServiceActive && enabled);
        }

        public void TrackAppStart()
        {
            SafeExecute(() =>
                        {
                            this.EqatecMetricsService.TrackFeatureStart(this.trackingConstants.OverallProcessFeatureTiming);
                        });
        }

        public void TrackAppStop()
        {
            SafeExecute(() =>
                        {
                            // A page that is still open is stopped first, so its timing closes
                            // before the client stops. The base TrackPageStop clears CurrentPage,
                            // so a second TrackAppStop skips this step.
                            if (!string.IsNullOrEmpty(CurrentPage))
                            {
                                this.TrackPageStop(CurrentPage);
                            }

                            // The flag makes the overall stop and the client Stop happen once,
                            // even if TrackAppStop is called repeatedly.
                            if (!this.AppStopTracked)
                            {
                                this.EqatecMetricsService.TrackFeatureStop(this.trackingConstants.OverallProcessFeatureTiming);
                                this.EqatecMetricsService.Stop();
                                this.AppStopTracked = true;
                            }
                        });
        }

        public void TrackPageStart(string page)
        {
            SafeExecute(() =>
                        {
                            // Start and stop build the feature name from the same format string,
                            // so the same page name pairs them. Starting a new page does not stop
                            // the previous one; CurrentPage just points at the newest.
                            this.EqatecMetricsService.TrackFeatureStart(string.Format(this.trackingConstants.PageTimingFormatString, page));
                            this.CurrentPage = page;
                        });
        }

        public virtual void TrackPageStop(string page)
        {
            SafeExecute(() =>
                        {
                            this.EqatecMetricsService.TrackFeatureStop(string.Format(this.trackingConstants.PageTimingFormatString, page));
                            this.CurrentPage = null;
                        });
        }

        public void TrackFlow(string waypoint)
        {
            // The aggregate flow is optional and is skipped when null, while the specific flow is
            // always tracked. Separate SafeExecute calls keep a failure in one from stopping the
            // other.
            if (this.aggregateFlow != null)
            {
                SafeExecute(() => this.EqatecMetricsService.TrackFlow(this.aggregateFlow, waypoint));
            }

            SafeExecute(() => this.EqatecMetricsService.TrackFlow(this.specificFlow, waypoint));
        }

        public void TrackAuthenticationLogin()
        {
            SafeExecute(() => this.EqatecMetricsService.TrackFeature(this.trackingConstants.AuthenticationLogin));
        }

        public void TrackAuthenticationRegistration()
        {
            SafeExecute(() => this.EqatecMetricsService.TrackFeature(this.trackingConstants.AuthenticationRegistration));
        }

        #endregion

        #region Protected methods

        protected void SafeExecute(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed after being handed to the reporter tagged
                // "MetricsServiceInteractionError", so analytics failures inside SafeExecute never
                // interrupt the caller.
                this.metricsReporter.ReportAsync(ex, "MetricsServiceInteractionError");
            }
        }

        #endregion

        #region Private fields

        private readonly ICheckIsMetricsServiceActive metricsServiceActiveChecker;
        private readonly IEqatecMetricsService eqatecMetricsService;
        private readonly ITrackingConstantsBase trackingConstants;
        private readonly HandledErrorMetricsReporter metricsReporter;
        private readonly string aggregateFlow;
        private readonly string specificFlow;

        #endregion
    }
}
