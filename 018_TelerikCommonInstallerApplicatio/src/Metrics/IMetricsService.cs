/*
 * Usage-tracking interface for the installer, implemented by MetricsService over an Eqatec
 * service. It covers application start and stop, page timing, collection and product installs,
 * feature-selection choices, authentication outcomes and flow waypoints, plus a switch for
 * tracking.
 */
namespace Telerik.CommonInstaller.Application.Metrics
{
    public interface IMetricsService
    {
        void TrackAppStart();
        void TrackAppStop();
        void TrackCollection(string collectionCode);
        void TrackRecommendedProductInstalled(string productCode, bool installed);
        void TrackCollectionDefaultProductInstalled(string productCode, bool installed);
        void TrackProductInstallation(string productCode);
        void TrackFlow(string waypoint);
        /// <summary>
        /// Pair with TrackPageStop: the implementation remembers the open page so that TrackAppStop
        /// can close it.
        /// </summary>
        void TrackPageStart(string page);
        void TrackPageStop(string page);
        void TrackFeatureSelectionChanged(bool defaultSelectionChanged);
        void TrackFeatureSelectionAnyDemosSelected(bool anyDemosSelected);
        void TrackFeatureSelectionProductDemosSelected(string p, bool anyDemosSelected);
        void TrackAuthenticationLogin();
        void TrackAuthenticationRegistration();
        void TrackAuthenticationSkipped();
        void SetTrackingEnabled(bool trackingEnabled);
    }
}
