/*
 * Checks that stopping the metrics service raises one connectivity report when tracking is left
 * enabled and none when it was turned off. It counts the monitor status's ConnectivityChanged
 * events across a start, a timed feature, a plain feature and the stop.
 */
using Telerik.CommonInstaller.Eqatec;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P014
{
    public class EqatecMetricsServiceTests
    {
        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public void StopForcesASyncOnlyWhenTrackingWithConnectivityUnknown(bool trackingEnabled, int syncs)
        {
            var service = EqatecMetricsService.Create("app-key");
            var connectivityReports = 0;
            service.Monitor.Status.ConnectivityChanged += (s, e) => connectivityReports++;

            service.Start();
            service.TrackFeatureStart("OverallProcess");
            service.TrackFeature("UsingCollection.Test");
            service.TrackFeatureStop("OverallProcess");
            // Tracking is switched just before Stop, after the features are recorded, so the
            // setting in force at Stop decides whether the one report is raised.
            service.SetTrackingEnabled(trackingEnabled);
            service.Stop();

            Assert.Equal(syncs, connectivityReports);
        }
    }
}
