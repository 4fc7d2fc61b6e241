/*
 * Metrics operations the installer uses: a Start before tracking, feature and flow tracking,
 * explicit syncs, and a final Stop.
 */
namespace Telerik.CommonInstaller.Eqatec
{
    public interface IEqatecMetricsService
    {
        void ForceSync();

        void SetTrackingEnabled(bool enabled);

        void Start();

        void Stop();

        void TrackFeature(string feature);

        void TrackFeatureStart(string feature);

        void TrackFeatureStop(string feature);

        void TrackFlow(string flow, string waypoint);
    }
}
