/*
 * Implements the analytics monitor interface with members that do nothing and return defaults.
 * EqatecMetricsService.Create falls back to it when building the real monitor throws. Tracking,
 * sync, start, stop and dispose calls made through the service then succeed without sending or
 * storing anything. Apart from the event's subscriber list, no member keeps state, so one instance
 * accepts calls in any order, even after Stop or Dispose.
 */
using System;
using System.Collections.Generic;
using EQATEC.Analytics.Monitor;

namespace Telerik.CommonInstaller.Eqatec
{
    internal class AnalyticsMonitorNullObject : IAnalyticsMonitor, IDisposable
    {
        /// <summary>
        /// Handlers can be added and removed, but nothing in this class raises the event, so they
        /// are never called.
        /// </summary>
        public event EventHandler<VersionAvailableEventArgs> VersionAvailable;

        public AnalyticsMonitorStatus Status
        {
            get
            {
                // Returns the type's default, which is null for a reference type.
                // EqatecMetricsService checks Status for null before reading Connectivity, so its
                // Stop skips the connectivity wait and goes straight to stopping.
                return default;
            }
        }

        public void ForceSync()
        {
            return;
        }

        public void Lookup(string lookupKey, Action<LookupReply> callback, TimeSpan timeout)
        {
            return;
        }

        public void Lookup(string lookupKey, Action<LookupReply> callback)
        {
            return;
        }

        public void ResetFlow(string flowName)
        {
            return;
        }

        public void SendLog(string logMessage, byte[] data, string mimeType)
        {
            return;
        }

        public void SendLog(string messageFormat, params object[] args)
        {
            return;
        }

        public void SendLog(string logMessage)
        {
            return;
        }

        public void SetInstallationInfo(string installationId)
        {
            return;
        }

        public void SetInstallationInfo(string installationId, IDictionary<string, string> propertyDictionary)
        {
            return;
        }

        public void SetLicenseInfo(LicenseInfo[] licenseInfos)
        {
            return;
        }

        public void Start()
        {
            return;
        }

        public void Stop(TimeSpan waitForCompletion)
        {
            return;
        }

        public void Stop()
        {
            return;
        }

        /// <summary>
        /// The exception passed in is neither recorded nor rethrown.
        /// </summary>
        public void TrackException(Exception exception, string contextMessage, params object[] args)
        {
            return;
        }

        public void TrackException(Exception exception, string contextMessage)
        {
            return;
        }

        public void TrackException(Exception exception)
        {
            return;
        }

        public void TrackFeature(string featureName)
        {
            return;
        }

        public void TrackFeatureCancel(string featureName)
        {
            return;
        }

        /// <summary>
        /// Callers get the default TimingScope back; EqatecMetricsService.TrackFeatureStart
        /// discards the returned value anyway.
        /// </summary>
        public TimingScope TrackFeatureStart(string featureName)
        {
            return default;
        }

        public void TrackFeatureStop(string featureName)
        {
            return;
        }

        public void TrackFeatureValue(string featureName, long trackedValue)
        {
            return;
        }

        public void TrackFeatures(string[] featureNames)
        {
            return;
        }

        public void TrackFlow(string flowName, string waypoint)
        {
            return;
        }

        public void TrackFlowGoal(string flowName, string goalName)
        {
            return;
        }

        public void UploadData(string message, byte[] data, string mimetype)
        {
            return;
        }

        /// <summary>
        /// Doing nothing here lets EqatecMetricsService.Stop call Dispose right after Stop, just as
        /// it does for a real monitor.
        /// </summary>
        public void Dispose()
        {
            return;
        }
    }
}
