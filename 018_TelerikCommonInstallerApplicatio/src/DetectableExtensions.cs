/*
 * Caches installation-detection results per DetectionInfoBase behind one lock.
 * GetInstallationState returns a cached state or asks DetectionHelper once and stores its answer,
 * and RefreshCache empties the cache so that later calls detect again.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.Detection;

namespace Telerik.CommonInstaller.Application
{
    public static class DetectableExtensions
    {
        /// <summary>
        /// Can be replaced internally; results cached from an earlier helper stay until
        /// RefreshCache is called.
        /// </summary>
        internal static InstallationDetectorHelper DetectionHelper { get; set; }

        private static readonly Dictionary<DetectionInfoBase, InstallationState> Cache = new Dictionary<DetectionInfoBase, InstallationState>();
        private static readonly object syncObject = new object();

        static DetectableExtensions()
        {
            DetectionHelper = new InstallationDetectorHelper();
        }

        public static void RefreshCache()
        {
            lock (syncObject)
            {
                Cache.Clear();
            }
        }

        public static InstallationState GetInstallationState(this DetectionInfoBase detectionInfo)
        {
            // A null input is answered without running detection and is never cached.
            if (detectionInfo == null)
            {
                return InstallationState.NotInstalled;
            }

            lock (syncObject)
            {
                // The lookup relies on the equality and hashing of DetectionInfoBase.
                if (Cache.ContainsKey(detectionInfo))
                {
                    return Cache[detectionInfo];
                }

                // Detection runs while the lock is held, so concurrent callers wait instead of
                // detecting the same key twice.
                var installationState = DetectionHelper.GetInstallationState(detectionInfo);

                Cache.Add(detectionInfo, installationState);

                return installationState;
            }

        }

        public static InstallationState GetInstallationState(this IDetectableComponent component)
        {
            var detectionInfo = component.DetectionInfo;

            return GetInstallationState(detectionInfo);
        }
    }
}
