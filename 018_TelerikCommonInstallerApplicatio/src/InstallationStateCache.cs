/*
 * Answers whether a component is installed by asking InstallationDetectorHelper once per detection
 * info and remembering the answer in a static dictionary shared by every instance. A single lock
 * guards both the lookup and the detection, so concurrent callers wait on each other and the same
 * info is never detected twice at once. RefreshCache empties the dictionary, so the next query
 * detects again.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.Detection;

namespace Telerik.CommonInstaller.Application
{
    /// <summary>
    /// Detects if a component is installed on the current machine.
    /// </summary>
    public class InstallationStateCache : IInstallationStateDetector
    {
        static InstallationStateCache()
        {
            Cache = new Dictionary<DetectionInfoBase, InstallationState>();
            SyncObject = new object();
            // Replacing DetectionHelper later does not clear Cache, so answers from the earlier
            // helper keep being returned until RefreshCache is called.
            DetectionHelper = new InstallationDetectorHelper();
        }

        #region Properties

        /// <summary>
        /// Represents an instance of the detector class
        /// </summary>
        internal static InstallationDetectorHelper DetectionHelper { get; set; }

        #endregion Properties

        #region Public static methods

        /// <summary>
        /// Clears the cache of detection information.
        /// </summary>
        public static void RefreshCache()
        {
            lock (SyncObject)
            {
                Cache.Clear();
            }
        }

        #endregion Public static methods

        #region Public methods

        /// <summary>
        /// Gets the installation state of the given component.
        /// </summary>
        /// <param name="detectionInfo">The detection info to check.</param>
        /// <returns>The installation state of the given detection info.</returns>
        public InstallationState GetInstallationState(DetectionInfoBase detectionInfo)
        {
            // A null info counts as not installed and is not cached, since a dictionary key can't
            // be null. This also covers a component whose DetectionInfo is null.
            if (detectionInfo == null)
            {
                return InstallationState.NotInstalled;
            }

            lock (SyncObject)
            {
                if (Cache.ContainsKey(detectionInfo))
                {
                    return Cache[detectionInfo];
                }

                // Detection runs while the lock is held, so a slow check blocks all other callers
                // and any refresh.
                var state = DetectionHelper.GetInstallationState(detectionInfo);
                Cache.Add(detectionInfo, state);

                return state;
            }
        }

        /// <summary>
        /// Gets the installation state of the given component.
        /// </summary>
        /// <param name="component">The component to check.</param>
        /// <returns>The installation state of the given component.</returns>
        public InstallationState GetInstallationState(IDetectableComponent component)
        {
            return this.GetInstallationState(component.DetectionInfo);
        }
        #endregion

        #region Private static fields & constants

        /// <summary>
        /// Cache of InstallationState per detection info
        /// </summary>
        private static readonly Dictionary<DetectionInfoBase, InstallationState> Cache;

        private static readonly object SyncObject;
        #endregion
    }
}
