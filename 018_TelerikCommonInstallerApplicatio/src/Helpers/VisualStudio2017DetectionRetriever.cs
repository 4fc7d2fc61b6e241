/*
 * Finds which Visual Studio 2017 detection entry is actually installed for one global feature. It
 * walks from the preferred product to its installed visible feature, then to that feature's
 * installed Feature, then to the OR-list of detection conditions. Every step that finds nothing
 * ends with null, so a caller gets either an installed VS2017DetectionInfo or null.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.Detection;

namespace Telerik.CommonInstaller.Application.Helpers
{
    /// <summary>
    /// Class which retrieves VS2017 detection based on provided global feature
    /// </summary>
    public class VisualStudio2017DetectionRetriever
    {
        private readonly InstallationDetectorHelper installationDetectorHelper;

        /// <summary>
        /// Constructs VisualStudio2017DetectionRetriever
        /// </summary>
        public VisualStudio2017DetectionRetriever()
            : this(new InstallationDetectorHelper())
        {
        }

        internal VisualStudio2017DetectionRetriever(InstallationDetectorHelper installationDetectorHelper)
        {
            this.installationDetectorHelper = installationDetectorHelper;
        }

        /// <summary>
        /// Retrieves VS2017 detection for provided global feature
        /// </summary>
        /// <param name="globalFeatureId">Global feature id</param>
        /// <param name="productsWithProjectTemplatesPerGlobalFeature">Products which provided global features with project templates</param>
        public VS2017DetectionInfo GetVS2017DetectionInfo(string globalFeatureId, IEnumerable<ProductVersion> productsWithProjectTemplatesPerGlobalFeature)
        {
            // Products are sorted by SelectionType ascending and only the first is examined, even
            // if later products also carry the feature.
            var firstProductWithProjectTemplates = productsWithProjectTemplatesPerGlobalFeature.OrderBy(x => x.SelectionType).FirstOrDefault();
            if (firstProductWithProjectTemplates == null)
            {
                return null;
            }

            VisibleFeature feature = firstProductWithProjectTemplates.VisibleFeatureSet.VisibleFeatures
                .Where(f => f.IsInstalled)
                .FirstOrDefault(f => f.GlobalFeatureId == globalFeatureId);

            if (feature == null)
            {
                return null;
            }

            Feature installedFeature = feature.Features.FirstOrDefault(f => f.IsInstalled);
            if (installedFeature == null)
            {
                return null;
            }

            // Only an OR-list requirement is searched; any other kind of required condition gives
            // null.
            OrListDetectionInfo orListDetectionInfo = installedFeature.RequiredCondition as OrListDetectionInfo;
            if (orListDetectionInfo == null)
            {
                return null;
            }

            // Detection runs through the helper directly, not the cached
            // InstallationStateDetector, so every call detects again. Only the first installed
            // entry is considered: if it is not a VS2017DetectionInfo, the cast yields null even
            // when a later entry would match.
            VS2017DetectionInfo installedDetectionInfo = orListDetectionInfo.DetectionList
                .FirstOrDefault(x => this.installationDetectorHelper.GetInstallationState(x) == InstallationState.Installed) as VS2017DetectionInfo;

            if (installedDetectionInfo == null)
            {
                return null;
            }

            return installedDetectionInfo;
        }
    }
}
