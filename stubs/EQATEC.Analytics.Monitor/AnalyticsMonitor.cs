// Stand-in for the analytics monitor library (EQATEC.Analytics.Monitor), which is not served here.
// Only the members part 014 uses. It sends nothing anywhere: connectivity stays unknown, tracking
// calls do nothing, a forced sync ends at once and says so through ConnectivityChanged, and the
// storage from CreateStorage hands back what it was given.
using System;
using System.Collections.Generic;

namespace EQATEC.Analytics.Monitor
{
    public enum ConnectivityStatus
    {
        Unknown,
        Connected,
        Disconnected
    }

    public enum StorageDataType
    {
        Statistics,
        Log
    }

    public class ConnectivityStatusChangedEventArgs : EventArgs
    {
        public ConnectivityStatusChangedEventArgs(ConnectivityStatus connectivity)
        {
            this.Connectivity = connectivity;
        }

        public ConnectivityStatus Connectivity { get; }
    }

    public class VersionAvailableEventArgs : EventArgs
    {
    }

    public class LookupReply
    {
    }

    public class LicenseInfo
    {
    }

    public class TimingScope : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class StorageDataDescriptor
    {
        public StorageDataDescriptor(string productId, StorageDataType dataType)
        {
            this.ProductId = productId;
            this.DataType = dataType;
        }

        public string ProductId { get; }

        public StorageDataType DataType { get; }
    }

    public interface IStorage
    {
        byte[] Load(StorageDataDescriptor descriptor);

        byte[] ReadAbandonedSessionData(string productId);

        void Save(StorageDataDescriptor descriptor, byte[] data);
    }

    public class AnalyticsMonitorStatus
    {
        public event EventHandler<ConnectivityStatusChangedEventArgs> ConnectivityChanged;

        public ConnectivityStatus Connectivity { get; private set; }

        internal void Report(ConnectivityStatus connectivity)
        {
            this.Connectivity = connectivity;
            this.ConnectivityChanged?.Invoke(this, new ConnectivityStatusChangedEventArgs(connectivity));
        }
    }

    public class AnalyticsMonitorSettings
    {
        public AnalyticsMonitorSettings(string productId)
        {
            this.ProductId = productId;
        }

        public string ProductId { get; }

        public bool SynchronizeAutomatically { get; set; } = true;

        public IStorage StorageInterface { get; set; }
    }

    public interface IAnalyticsMonitor : IDisposable
    {
        event EventHandler<VersionAvailableEventArgs> VersionAvailable;

        AnalyticsMonitorStatus Status { get; }

        void ForceSync();

        void Lookup(string lookupKey, Action<LookupReply> callback, TimeSpan timeout);

        void Lookup(string lookupKey, Action<LookupReply> callback);

        void ResetFlow(string flowName);

        void SendLog(string logMessage, byte[] data, string mimeType);

        void SendLog(string messageFormat, params object[] args);

        void SendLog(string logMessage);

        void SetInstallationInfo(string installationId);

        void SetInstallationInfo(string installationId, IDictionary<string, string> propertyDictionary);

        void SetLicenseInfo(LicenseInfo[] licenseInfos);

        void Start();

        void Stop(TimeSpan waitForCompletion);

        void Stop();

        void TrackException(Exception exception, string contextMessage, params object[] args);

        void TrackException(Exception exception, string contextMessage);

        void TrackException(Exception exception);

        void TrackFeature(string featureName);

        void TrackFeatureCancel(string featureName);

        TimingScope TrackFeatureStart(string featureName);

        void TrackFeatureStop(string featureName);

        void TrackFeatureValue(string featureName, long trackedValue);

        void TrackFeatures(string[] featureNames);

        void TrackFlow(string flowName, string waypoint);

        void TrackFlowGoal(string flowName, string goalName);

        void UploadData(string message, byte[] data, string mimetype);
    }

    public static class AnalyticsMonitorFactory
    {
        public static IStorage CreateStorage()
        {
            return new MemoryStorage();
        }

        public static AnalyticsMonitorSettings CreateSettings(string productId)
        {
            return new AnalyticsMonitorSettings(productId) { StorageInterface = CreateStorage() };
        }

        public static IAnalyticsMonitor Create(AnalyticsMonitorSettings settings)
        {
            // The settings are never read here, so the product ID, storage and
            // SynchronizeAutomatically have no effect and every call returns the same kind of
            // do-nothing monitor, whereas the library builds its monitor from those settings.
            return new AnalyticsMonitor();
        }

        private class MemoryStorage : IStorage
        {
            private readonly Dictionary<string, byte[]> saved = new Dictionary<string, byte[]>();

            public byte[] Load(StorageDataDescriptor descriptor)
            {
                byte[] data;
                return this.saved.TryGetValue(descriptor.ProductId + "/" + descriptor.DataType, out data) ? data : null;
            }

            public byte[] ReadAbandonedSessionData(string productId)
            {
                return null;
            }

            public void Save(StorageDataDescriptor descriptor, byte[] data)
            {
                this.saved[descriptor.ProductId + "/" + descriptor.DataType] = data;
            }
        }

        private class AnalyticsMonitor : IAnalyticsMonitor
        {
            public event EventHandler<VersionAvailableEventArgs> VersionAvailable { add { } remove { } }

            public AnalyticsMonitorStatus Status { get; } = new AnalyticsMonitorStatus();

            // There is no server to reach: the sync ends at once with connectivity still unknown.
            public void ForceSync() => this.Status.Report(ConnectivityStatus.Unknown);

            public void Lookup(string lookupKey, Action<LookupReply> callback, TimeSpan timeout) { }

            public void Lookup(string lookupKey, Action<LookupReply> callback) { }

            public void ResetFlow(string flowName) { }

            public void SendLog(string logMessage, byte[] data, string mimeType) { }

            public void SendLog(string messageFormat, params object[] args) { }

            public void SendLog(string logMessage) { }

            public void SetInstallationInfo(string installationId) { }

            public void SetInstallationInfo(string installationId, IDictionary<string, string> propertyDictionary) { }

            public void SetLicenseInfo(LicenseInfo[] licenseInfos) { }

            public void Start() { }

            public void Stop(TimeSpan waitForCompletion) { }

            public void Stop() { }

            public void TrackException(Exception exception, string contextMessage, params object[] args) { }

            public void TrackException(Exception exception, string contextMessage) { }

            public void TrackException(Exception exception) { }

            public void TrackFeature(string featureName) { }

            public void TrackFeatureCancel(string featureName) { }

            public TimingScope TrackFeatureStart(string featureName) => new TimingScope();

            public void TrackFeatureStop(string featureName) { }

            public void TrackFeatureValue(string featureName, long trackedValue) { }

            public void TrackFeatures(string[] featureNames) { }

            public void TrackFlow(string flowName, string waypoint) { }

            public void TrackFlowGoal(string flowName, string goalName) { }

            public void UploadData(string message, byte[] data, string mimetype) { }

            public void Dispose() { }
        }
    }
}
