/*
 * Resolves the executable path of the Visual Studio that a Visual Studio integration global
 * feature targets. The feature's required condition is looked up by id among the configured
 * detections. A registry detection is answered by reading a registry value. A Visual Studio
 * detection, or an Or-list made only of them, is answered from the project template feature's own
 * detection. For those, a depth-first search finds the first VSDetectionInfo, VisualStudioDetector
 * supplies the instance folder, and Common7\IDE\devenv.exe is appended. Any other case yields
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.Detection.Helpers;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.CommonInstaller.SystemWrappers.Registry;
using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class VisualStudioPathRetriever
    {
        private readonly IRegistryOperator registryOperator;
        private readonly IFileSystemOperator fileSystemOperator;
        private readonly InstallersInfo installersInfo;
        private readonly VisualStudioDetector visualStudioDetector;

        public VisualStudioPathRetriever()
            : this(new RegistryOperator(), new FileSystemOperator(),
                  ConfigurationInfoService.Instance.InstallersInfo, VisualStudioDetector.Instance)
        {
        }

        internal VisualStudioPathRetriever(IRegistryOperator registryOperator, IFileSystemOperator fileSystemOperator,
            InstallersInfo installersInfo, VisualStudioDetector visualStudioDetector)
        {
            this.registryOperator = registryOperator;
            this.fileSystemOperator = fileSystemOperator;
            this.installersInfo = installersInfo;
            this.visualStudioDetector = visualStudioDetector;
        }

        public string GetVisualStudioPath(GlobalFeature globalFeature, DetectionInfoBase projectTemplateFeatureDetectionInfo)
        {
            var detectionInfo = GetDetectionInfo(globalFeature);

            if (detectionInfo is RegistryDetectionInfo)
            {
                return GetVisualStudioPath(detectionInfo as RegistryDetectionInfo);
            }
            else if (detectionInfo is VSDetectionInfo || IsCompositeVSDetection(detectionInfo))
            {
                return this.GetVisualStudioPath(projectTemplateFeatureDetectionInfo);
            }

            // Also reached when no configured detection matches the condition id, since both type
            // checks fail on null.
            return null;
        }

        private DetectionInfoBase GetDetectionInfo(GlobalFeature feature)
            => installersInfo.Detections.FirstOrDefault(x => x.Id == feature.RequiredCondition.Id);

        private string GetVisualStudioPath(RegistryDetectionInfo detectionInfo)
        {
            RegistryRoot registryRoot = SystemWrappers.Registry.RegistryHelper.ConvertToRegistryRoot(detectionInfo.RegistryType);

            SystemWrappers.Registry.RegistryPlatform registryPlatform = SystemWrappers.Registry.RegistryHelper.ConvertToRegistryPlatform(detectionInfo.RegistryPlatform);

            // A null key and a value that is not a string both end up as a null path.
            var visualStudioRegistryKey = registryOperator.OpenRegistryKey(registryRoot, registryPlatform, detectionInfo.RegistryKey, exceptionIfNoAccess: false);

            var visualStudioPath = visualStudioRegistryKey?.GetValue(detectionInfo.RegistryValueName) as string;

            return visualStudioPath;
        }

        private bool IsCompositeVSDetection(DetectionInfoBase detectionInfo)
        {
            if (detectionInfo is OrListDetectionInfo)
            {
                // All returns true for an empty list, so an empty Or-list also counts as a Visual
                // Studio detection.
                return ((OrListDetectionInfo)detectionInfo).DetectionList.All(d => d is VSDetectionInfo);
            }

            return false;
        }

        /// <summary>
        /// The argument may be null, as when no template feature was found; GetVSDetectionInfo then
        /// returns null, and so does this method.
        /// </summary>
        private string GetVisualStudioPath(DetectionInfoBase detectionInfo)
        {
            var vsDetection = GetVSDetectionInfo(detectionInfo);

            if (vsDetection != null)
            {
                var vsInstancePath = this.visualStudioDetector.GetVisualStudioInstancePath(
                    vsDetection.RequiredPackages, vsDetection.VSVersion);

                // Empty instance paths and paths with invalid characters are rejected before
                // combining.
                if (!string.IsNullOrEmpty(vsInstancePath) && !fileSystemOperator.ContainsInvalidPathChars(vsInstancePath))
                {
                    var vsExecutablePath = this.fileSystemOperator.CombinePath(vsInstancePath, @"Common7\IDE\devenv.exe");

                    return vsExecutablePath;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches depth-first through Or- and And-lists and returns the first VSDetectionInfo it
        /// meets; Or[And[Registry, VS-A], VS-B] yields VS-A because the And-list is searched before
        /// VS-B is reached.
        /// </summary>
        private VSDetectionInfo GetVSDetectionInfo(DetectionInfoBase detectionInfo)
        {
            IList<DetectionInfoBase> detectionInfos = null;

            if (detectionInfo is OrListDetectionInfo)
            {
                detectionInfos = ((OrListDetectionInfo)detectionInfo).DetectionList;
            }
            else if (detectionInfo is AndListDetectionInfo)
            {
                detectionInfos = ((AndListDetectionInfo)detectionInfo).DetectionList;
            }

            foreach(var detectInfo in detectionInfos ?? Enumerable.Empty<DetectionInfoBase>())
            {
                if (detectInfo is VSDetectionInfo)
                {
                    return detectInfo as VSDetectionInfo;
                }
                else
                {
                    var vsDetectInfo = GetVSDetectionInfo(detectInfo);

                    if (vsDetectInfo != null)
                    {
                        return vsDetectInfo;
                    }
                }
            }

            // Reached when the input is not a list or when no nested match was found: it returns
            // the input if that is a VSDetectionInfo, otherwise null.
            return detectionInfo as VSDetectionInfo;
        }
    }
}
