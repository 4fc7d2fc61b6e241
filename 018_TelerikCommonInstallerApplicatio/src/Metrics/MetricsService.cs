/*
 * Forwards installer usage events to an Eqatec metrics service as named features, timed features
 * or flow waypoints. All tracking calls, and the Start call in the constructor, run through
 * SafeExecute, which catches any exception and hands it to TrySendErrorReport. That method
 * swallows its own failures, so a tracking error does not reach the caller. CurrentPage and
 * AppStopTracked are shared state: page start and stop set and clear the open page, and
 * TrackAppStop closes that page before stopping the overall timer only once.
 */
using System;
using Telerik.CommonInstaller.Application.ErrorReports;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.Eqatec;

namespace Telerik.CommonInstaller.Application.Metrics
{
    public class MetricsService : IMetricsService
    {
        private readonly IEqatecMetricsService eqatecMetricsService;
        private readonly IErrorReportingService errorReportingService;
        /// <summary>
        /// Flow name read from settings at construction. It is passed to every TrackFlow call and
        /// to error reports.
        /// </summary>
        private readonly string flow;

        /// <summary>
        /// Builds the Eqatec service from the settings' AppKey. The internal overload lets another
        /// IEqatecMetricsService be supplied.
        /// </summary>
        public MetricsService(IMetricsSettings settings, IErrorReportingService errorReportingService)
            : this(EqatecMetricsService.Create(settings.AppKey), settings, errorReportingService)
        {
        }

        internal MetricsService(IEqatecMetricsService eqatecMetricsService, IMetricsSettings settings, IErrorReportingService errorReportingService)
        {
            this.eqatecMetricsService = eqatecMetricsService;
            this.errorReportingService = errorReportingService;
            this.flow = settings.SpecificFlow;

            // The fields are assigned first so that a failing Start can already be reported with
            // errorReportingService and the flow. A failing Start therefore does not make
            // construction throw.
            SafeExecute(() =>
            {
                this.eqatecMetricsService.Start();
            });
        }

        /// <summary>
        /// Page whose timer is running, or null when none is.
        /// </summary>
        protected string CurrentPage { get; set; }
        /// <summary>
        /// Becomes true once the overall timer and the service have been stopped, so repeated
        /// TrackAppStop calls do not stop them again.
        /// </summary>
        protected bool AppStopTracked { get; set; }

        /// <summary>
        /// This call is not wrapped in SafeExecute, so an exception from the Eqatec service reaches
        /// the caller.
        /// </summary>
        public void SetTrackingEnabled(bool enabled)
        {
            this.eqatecMetricsService.SetTrackingEnabled(enabled);
        }

        public void TrackAppStart()
        {
            this.SafeExecute(() =>
            {
                this.eqatecMetricsService.TrackFeatureStart("OverallProcess");
            });
        }

        public void TrackAppStop()
        {
            this.SafeExecute(() =>
            {
                // TrackPageStop has its own SafeExecute, so a failure there is reported and the
                // steps below still run.
                if (!string.IsNullOrEmpty(this.CurrentPage))
                {
                    this.TrackPageStop(this.CurrentPage);
                }

                if (!this.AppStopTracked)
                {
                    this.eqatecMetricsService.TrackFeatureStop("OverallProcess");
                    this.eqatecMetricsService.Stop();
                    // The flag is set only after both stops succeed. If either throws, it stays
                    // false and a later call tries again.
                    this.AppStopTracked = true;
                }
            });
        }

        public void TrackCollection(string collectionCode)
        {
            this.SafeExecute(() =>
            {
                this.eqatecMetricsService.TrackFeature(string.Format("UsingCollection.{0}", collectionCode));
            });
        }

        public void TrackRecommendedProductInstalled(string productCode, bool installed)
        {
            this.SafeExecute(() =>
            {
                // For example, productCode "P1" with installed true gives
                // "RecommendedProductInstalled_P1.True".
                this.eqatecMetricsService.TrackFeature(string.Format("RecommendedProductInstalled_{0}.{1}", productCode, installed));
            });
        }

        public void TrackCollectionDefaultProductInstalled(string productCode, bool installed)
        {
            this.SafeExecute(() =>
            {
                this.eqatecMetricsService.TrackFeature(string.Format("CollectionDefaultProductInstalled_{0}.{1}", productCode, installed));
            });
        }

        public void TrackProductInstallation(string productCode)
        {
            this.SafeExecute(() =>
            {
                this.eqatecMetricsService.TrackFeature(string.Format("ProductInstallations.{0}", productCode));
            });
        }

        public void TrackFlow(string waypoint)
        {
            this.SafeExecute(() =>
            {
                this.eqatecMetricsService.TrackFlow(this.flow, waypoint);
            });
        }

        public void TrackPageStart(string page)
        {
            this.SafeExecute(() =>
            {
                this.eqatecMetricsService.TrackFeatureStart(string.Format("PageTiming_{0}", page));
                // The page is recorded only after the start call succeeds. A second start without
                // a stop overwrites it, so TrackAppStop closes only the last page.
                this.CurrentPage = page;
            });
        }

        public virtual void TrackPageStop(string page)
        {
            this.SafeExecute(() =>
            {
                this.eqatecMetricsService.TrackFeatureStop(string.Format("PageTiming_{0}", page));
                // The page is cleared whichever page was passed, as long as the stop call
                // succeeded.
                this.CurrentPage = null;
            });
        }

        public void TrackFeatureSelectionChanged(bool selectionChanged)
        {
            this.SafeExecute(() =>
            {
                this.eqatecMetricsService.TrackFeature(string.Format("FeatureSelection_Changed.{0}", selectionChanged.ToString()));
            });
        }

        public void TrackFeatureSelectionAnyDemosSelected(bool anyDemosSelected)
        {
            this.SafeExecute(() =>
            {
                this.eqatecMetricsService.TrackFeature(string.Format("FeatureSelection_AnyDemosSelected.{0}", anyDemosSelected.ToString()));
            });
        }

        public void TrackFeatureSelectionProductDemosSelected(string productCode, bool anyDemosSelected)
        {
            this.SafeExecute(() =>
            {
                this.eqatecMetricsService.TrackFeature(string.Format("FeatureSelection_ProductDemosSelected_{0}.{1}", productCode, anyDemosSelected.ToString()));
            });
        }

        public void TrackAuthenticationLogin()
        {
            this.SafeExecute(() =>
            {
                this.eqatecMetricsService.TrackFeature("Authentication.Login");
            });
        }

        public void TrackAuthenticationRegistration()
        {
            this.SafeExecute(() =>
            {
                this.eqatecMetricsService.TrackFeature("Authentication.Registration");
            });
        }

        public void TrackAuthenticationSkipped()
        {
            this.SafeExecute(() =>
            {
                this.eqatecMetricsService.TrackFeature("Authentication.Skipped");
            });
        }

        /// <summary>
        /// Runs a tracking call and reports any exception instead of rethrowing it.
        /// </summary>
        private void SafeExecute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                this.TrySendErrorReport(action, e);
            }
        }

        private void TrySendErrorReport(Action action, Exception e)
        {
            try
            {
                // The message names the delegate's method, through format argument {1}. The flow
                // is passed to ErrorReport separately.
                var report = new ErrorReport(string.Format("Tracking failed. Action: {1}", this.flow, action.Method.ToString()), this.flow, e.ToString());
                // Any exception from building or sending the report is swallowed by the empty
                // catch below.
                errorReportingService.SendErrorReport(report, null);
            }
            catch
            {
            }
        }
    }
}
