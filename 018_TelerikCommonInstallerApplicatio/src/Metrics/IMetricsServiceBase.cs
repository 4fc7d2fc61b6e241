/*
 * Declares metrics calls for app start and stop, flow waypoints, page start and stop, login and
 * registration events, and switching tracking on or off.
 */
namespace Telerik.CommonInstaller.Application.Metrics
{
    public interface IMetricsServiceBase
    {
        void TrackAppStart();

        void TrackAppStop();

        void TrackFlow(string waypoint);

        void TrackPageStart(string page);

        void TrackPageStop(string page);

        void TrackAuthenticationLogin();

        void TrackAuthenticationRegistration();

        void SetTrackingEnabled(bool trackingEnabled);
    }
}
