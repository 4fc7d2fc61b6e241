/*
 * Holds the installer catalog read from XML: prerequisites, packages, installers, input fields,
 * post-install actions, detection conditions, global features and time estimates. Entries point to
 * each other through string ids. Initialize turns those ids into object links, working through
 * detections, feature conditions, installers, packages, prerequisites and additional software in
 * that order. It throws if any id it must resolve matches no entry or more than one.
 * GetInstallerInfo builds an MsiInstallerInfo from a serialized metadata string by looking up the
 * referenced entries in these lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.DataModels.Immutable;
using Telerik.CommonInstaller.DataModels.Installation;
using Telerik.CommonInstaller.DataModels.Installation.Features;
using Telerik.CommonInstaller.DataModels.PostInstallerActions;

namespace Telerik.CommonInstaller.DataModels
{
    public class InstallersInfo
    {
        /// <summary>
        /// Bytes per megabyte (1024 * 1024), used to convert byte counts to megabytes; for example,
        /// 5242880 bytes becomes 5.0.
        /// </summary>
        private const long MByteSize = 1048576;

        /// <summary>
        /// Looked up by Id from installer metadata and from installer prerequisite refs; each entry
        /// is linked to its package in Initialize.
        /// </summary>
        [XmlArray("Prerequisites")]
        [XmlArrayItem("Prerequisite", typeof(PrerequisiteInfo))]
        public List<PrerequisiteInfo> Prerequisites { get; set; }

        [XmlElement("RetryCount")]
        public int RetryCount { get; set; }

        /// <summary>
        /// Only the SqlServerAdditionalSoftware element name is mapped, so that is the only subtype
        /// XML can create here.
        /// </summary>
        [XmlArray("AdditionalSoftwareList")]
        [XmlArrayItem("SqlServerAdditionalSoftware", typeof(SqlServerAdditionalSoftware))]
        public List<AdditionalSoftware> AdditionalSoftwareList { get; set; }

        /// <summary>
        /// Serialized as a Packages element holding Package items; each entry is linked to its
        /// installer through InstallerRef in Initialize.
        /// </summary>
        [XmlArray("Packages")]
        [XmlArrayItem("Package", typeof(InstallPackage))]
        public List<InstallPackage> InstallPackages { get; set; }

        /// <summary>
        /// The element name, Msi or Exe, decides which subclass the serializer creates for each
        /// item.
        /// </summary>
        [XmlArray]
        [XmlArrayItem("Msi", typeof(MsiInstallerInfo))]
        [XmlArrayItem("Exe", typeof(ExeInstallerInfo))]
        public List<InstallerInfo> Installers { get; set; }

        /// <summary>
        /// Polymorphic list: each listed element name maps to its own field subtype, and installers
        /// and post-install actions refer to entries by Id.
        /// </summary>
        [XmlArray]
        [XmlArrayItem("SqlServerInput", typeof(SqlServerInputFieldInfo))]
        [XmlArrayItem("SqlServerInstallationInput", typeof(SqlServerInstallationInputFieldInfo))]
        [XmlArrayItem("InstallLocationInput", typeof(InstallLocationFieldInfo))]
        [XmlArrayItem("FeatureSetInput", typeof(FeatureSetFieldInfo))]
        [XmlArrayItem("LoadTestInput", typeof(LoadTestFieldInfo))]
        [XmlArrayItem("ReportServerConfigurationInput", typeof(ReportServerConfigurationFieldInfo))]
        [XmlArrayItem("SelectionInput", typeof(SelectionInputFieldInfo))]
        public List<InputFieldInfo> InputFields { get; set; }

        [XmlArray("PostInstallActions")]
        [XmlArrayItem("StartProcessActionInfo", typeof(StartProcessActionInfo))]
        public List<StartProcessActionInfo> PostInstallActions { get; set; }

        /// <summary>
        /// List order matters: AndList, OrList and Not entries may only refer to detections that
        /// appear before them, because Initialize searches only the preceding entries.
        /// </summary>
        [XmlArray]
        [XmlArrayItem("FileSystem", typeof(FileSystemDetectionInfo))]
        [XmlArrayItem("RegistryBasedFileSystem", typeof(RegistryBasedFileSystemDetectionInfo))]
        [XmlArrayItem("Registry", typeof(RegistryDetectionInfo))]
        [XmlArrayItem("Gac", typeof(GacDetectionInfo))]
        [XmlArrayItem("ProductCode", typeof(ProductCodeDetectionInfo))]
        [XmlArrayItem("MinimalVersion", typeof(MinimalVersionDetectionInfo))]
        [XmlArrayItem("MaximalVersion", typeof(MaximalVersionDetectionInfo))]
        [XmlArrayItem("AndList", typeof(AndListDetectionInfo))]
        [XmlArrayItem("OrList", typeof(OrListDetectionInfo))]
        [XmlArrayItem("OSVersion", typeof(OSVersionDetectionInfo))]
        [XmlArrayItem("Not", typeof(NotDetectionInfo))]
        [XmlArrayItem("VSInfo", typeof(VSDetectionInfo))]
        public List<DetectionInfoBase> Detections { get; set; }

        [XmlArray]
        [XmlArrayItem("GlobalFeature")]
        public List<GlobalFeatureInfo> GlobalFeatures { get; set; }

        [XmlArray]
        [XmlArrayItem("InstallerTimeEstimate")]
        public List<InstallerTimeEstimate> InstallerTimeEstimates { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object.
        /// </summary>
        public InstallersInfo()
        {
        }

        /// <summary>
        /// Copies plain values from the deserialized metadata and resolves its refs against this
        /// catalog. The space estimate is converted from bytes to megabytes. TimeEstimate and each
        /// prerequisite use SingleOrDefault, so an unknown id gives null, or is dropped for
        /// prerequisites, while an id matched twice throws. The two conditions use FirstOrDefault,
        /// so a repeated detection id takes the first match. Additional software with null refs
        /// yields an empty array.
        /// </summary>
        public MsiInstallerInfo GetInstallerInfo(string metadataString)
        {
            var metadata = MsiInstallerMetadata.Deserialize(metadataString);

            return new MsiInstallerInfo
            {
                Name = metadata.Name,
                UpgradeStrategyString = this.GetUpgradeStrategy(
                    metadata.SupportsSemanticParallelMajorVersions,
                    metadata.SupportsParallelMajorVersions).ToString(),
                ProductCode = metadata.ProductCode,
                UpgradeCode = metadata.UpgradeCode,
                VersionString = metadata.VersionString,
                RequiredSpaceEstimate = metadata.RequiredSpaceEstimate / (double)MByteSize,
                TimeEstimate = InstallerTimeEstimates.SingleOrDefault(x => x.Id == metadata.TimeEstimateId),
                HasRepair = metadata.HasRepair,
                Prerequisites = metadata.PrerequisiteRefs
                    .Select(x => this.Prerequisites.SingleOrDefault(y => y.Id == x))
                    .Where(x => x != null).ToArray(),
                RequiredCondition = this.Detections.Where(x => x.Id == metadata.RequiredConditionRef).FirstOrDefault(),
                BlockingCondition = this.Detections.Where(x => x.Id == metadata.BlockingConditionRef).FirstOrDefault(),
                RelatedInstallersUpgradeCodes = metadata.RelatedInstallersUpgradeCodes,
                AdditionalParametersString = metadata.AdditionalParameters,
                InputFields = this.GetInputFields(metadata),
                AdditionalSoftwareInfos = this.AdditionalSoftwareList
                    .Where(x => metadata.AdditionalSoftwareInfoRefs != null && metadata.AdditionalSoftwareInfoRefs.Contains(x.Id))
                    .ToArray(),
                PostInstallActions = this.GetPostInstallActions(metadata)
            };
        }

        /// <summary>
        /// Uses no catalog state; it only wraps the arguments in a website-sourced download
        /// description.
        /// </summary>
        public DownloadSourceInfo GetTelerikWebsiteDownloadInfo(
            string productCode,
            DownloadOptionFile file,
            LicenseType licenseType,
            long fileSize,
            string downloadName)
        {
            return new DownloadSourceInfo
            {
                RequiredSpaceInBytes = fileSize,
                TargetFileName = downloadName,
                Kind = new TelerikWebsiteDownloadSourceKind(productCode, file, licenseType)
            };
        }

        /// <summary>
        /// Must run after deserialization and before the linked properties are read. It throws
        /// InvalidOperationException from Single on a missing or duplicate id, which may leave
        /// earlier sections already linked.
        /// </summary>
        public void Initialize()
        {
            #region Detections

            // Each composite detection resolves its refs against Take(i), the entries before it.
            // For [A, B, And(A, B)], at i = 2 both refs are found. If the And were at index 0,
            // Take(0) would be empty and Single would throw. This ordering rule also rules out
            // self and circular references.
            for (var i = 0; i < Detections.Count; i++)
            {
                if (this.Detections[i] is AndListDetectionInfo)
                {
                    var andDetection = (AndListDetectionInfo)this.Detections[i];
                    andDetection.DetectionList = andDetection.DetectionRefList.Select(
                        detectionRef => this.Detections.Take(i).Single(x => x.Id == detectionRef.Id)).ToArray();
                }
                else if (this.Detections[i] is OrListDetectionInfo)
                {
                    var orDetection = (OrListDetectionInfo)this.Detections[i];
                    orDetection.DetectionList = orDetection.DetectionRefList.Select(
                        detectionRef => this.Detections.Take(i).Single(x => x.Id == detectionRef.Id)).ToArray();
                }
                else if (this.Detections[i] is NotDetectionInfo)
                {
                    var detection = (NotDetectionInfo)this.Detections[i];
                    detection.Detection = this.Detections.Take(i).Single(x => x.Id == detection.DetectionRef.Id);
                }
            }

            #endregion

            #region InputFields

            // Only feature-set fields are processed; other input field types need no linking here.
            foreach (var inputField in InputFields)
            {
                if (inputField is FeatureSetFieldInfo)
                {
                    var featureSetFieldInfo = (FeatureSetFieldInfo)inputField;

                    if (featureSetFieldInfo.FeatureSetInfo != null)
                    {
                        // The feature tree is flattened so that nested features get the same
                        // treatment as top-level ones.
                        foreach (var feature in GetFeatureFlatList(featureSetFieldInfo.FeatureSetInfo.FeatureInfos))
                        {
                            if (feature.GlobalFeatureId != null)
                            {
                                var globalFeature = this.GlobalFeatures
                                    .Single(x => x.Id == feature.GlobalFeatureId);
                                // Each value from the global feature fills a feature's field only
                                // when the feature left it null, so settings made on the feature
                                // itself win.
                                if (globalFeature.RequiredConditionRef != null && feature.RequiredConditionId == null)
                                {
                                    feature.RequiredConditionId = globalFeature.RequiredConditionRef.Id;
                                }
                                if (globalFeature.PreselectConditionRef != null && feature.PreselectConditionId == null)
                                {
                                    feature.PreselectConditionId = globalFeature.PreselectConditionRef.Id;
                                }
                                if (globalFeature.ShouldPreselectString != null && feature.ShouldPreselectString == null)
                                {
                                    feature.ShouldPreselectString = globalFeature.ShouldPreselectString;
                                }
                            }
                            // This runs after inheritance so that condition ids copied from the
                            // global feature are resolved too. Unlike composite detections, these
                            // lookups search the whole Detections list.
                            if (feature.PreselectConditionId != null)
                            {
                                feature.PreselectCondition = this.Detections
                                    .Single(x => x.Id == feature.PreselectConditionId);
                            }
                            if (feature.RequiredConditionId != null)
                            {
                                feature.RequiredCondition = this.Detections
                                    .Single(x => x.Id == feature.RequiredConditionId);
                            }
                        }
                    }
                }
            }

            #endregion

            #region Installers

            foreach (var installer in this.Installers)
            {
                if (installer.BlockingConditionRef != null)
                {
                    installer.BlockingCondition = this.Detections
                        .Single(x => x.Id == installer.BlockingConditionRef.Id);
                }
                if (installer.RequiredConditionRef != null)
                {
                    installer.RequiredCondition = this.Detections
                        .Single(x => x.Id == installer.RequiredConditionRef.Id);
                }                
                if (installer.InputFieldInfoRefs != null)
                {
                    // Keeps the order of the refs, not the order of InputFields.
                    installer.InputFields = installer.InputFieldInfoRefs.Select(fieldRef =>
                        this.InputFields.Single(field => field.Id == fieldRef.Id)).ToArray();
                }

                if (installer is ExeInstallerInfo)
                {
                    var exe = installer as ExeInstallerInfo;
                    // Only Exe installers carry a DetectionRef, and it is passed through
                    // SetDetectionInfo instead of being assigned directly.
                    if (exe.DetectionRef != null)
                    {
                        exe.SetDetectionInfo(this.Detections.Single(x => x.Id == exe.DetectionRef.Id));
                    }
                }

                if (installer.PrerequisiteRefs != null)
                {
                    // These are the same prerequisite objects that get their package links later
                    // in the Prerequisites section.
                    installer.Prerequisites = installer.PrerequisiteRefs
                        .Select(prerequisiteRef => this.Prerequisites
                            .Single(prerequisite => prerequisite.Id == prerequisiteRef.Id))
                        .ToArray();
                }
            }

            #endregion

            #region Packages

            foreach (var installPackage in this.InstallPackages)
            {
                // InstallerRef is matched against installer Id; a package whose installer is
                // missing or duplicated makes Single throw.
                installPackage.Installer = this.Installers
                    .Single(x => x.Id == installPackage.InstallerRef);
            }

            #endregion

            #region Prerequisites

            foreach (var prerequisite in this.Prerequisites)
            {
                // InstallerId is matched against package ids, not installer ids. The condition is
                // optional: a null or empty id is skipped.
                prerequisite.InstallPackage = this.InstallPackages.Single(x => x.Id == prerequisite.InstallerId);

                if (!string.IsNullOrEmpty(prerequisite.PrerequisiteConditionId))
                {
                    prerequisite.PrerequisiteCondition = this.Detections.Single(x => x.Id == prerequisite.PrerequisiteConditionId);
                }
            }

            #endregion

            #region AdditionalSoftwareList

            foreach (var additionalSoftware in this.AdditionalSoftwareList)
            {
                // As with prerequisites, the package is required and the condition is optional.
                additionalSoftware.Package = this.InstallPackages
                    .Single(x => x.Id == additionalSoftware.PackageId);

                if (!string.IsNullOrEmpty(additionalSoftware.ConditionId))
                {
                    additionalSoftware.Condition = this.Detections.Single(x => x.Id == additionalSoftware.ConditionId);
                }
            }

            #endregion
        }

        /// <summary>
        /// Depth-first pre-order flattening: [A(A1, A2), B] gives A, A1, A2, B. Null child lists
        /// are skipped, but the top-level list must not be null.
        /// </summary>
        private static IList<FeatureInfo> GetFeatureFlatList(IList<FeatureInfo> featureInfos)
        {
            var resultList = new List<FeatureInfo>();

            foreach (var feature in featureInfos)
            {
                resultList.Add(feature);

                if (feature.FeatureInfos != null)
                {
                    resultList.AddRange(GetFeatureFlatList(feature.FeatureInfos));
                }
            }

            return resultList;
        }

        /// <summary>
        /// When both flags are true, the semantic strategy is chosen, so the order of these checks
        /// matters.
        /// </summary>
        private UpgradeStrategy GetUpgradeStrategy(
            bool supportsSemanticParallelMajorVersions,
            bool supportsParallelMajorVersions)
        {
            if (supportsSemanticParallelMajorVersions)
            {
                return UpgradeStrategy.SemanticParallelMajorVersions;
            }
            else if (supportsParallelMajorVersions)
            {
                return UpgradeStrategy.ParallelMajorVersions;
            }
            else
            {
                return UpgradeStrategy.SingleVersionInstalled;
            }
        }

        /// <summary>
        /// Combines the fields the metadata references directly with the fields used by its
        /// post-install actions. Direct fields come first in catalog order. Union drops repeats, so
        /// a field referenced both ways appears once.
        /// </summary>
        private IList<InputFieldInfo> GetInputFields(MsiInstallerMetadata metadata)
        {
            var postInstallActions = this.GetPostInstallActions(metadata);
            // This query is lazy and is evaluated inside the Where below, once for each candidate
            // field.
            var postInstallInputFieldIds = postInstallActions.Select(x => x.InputFieldId);
            var postInstallActionInputFields = this.InputFields
                .Where(x => postInstallInputFieldIds.Contains(x.Id));

            return this.InputFields
                .Where(x => metadata.InputFieldInfoRefs.Contains(x.Id))
                .Union(postInstallActionInputFields)
                .ToList();
        }

        /// <summary>
        /// Null action refs give an empty list. The result follows the order of PostInstallActions,
        /// not the order of the refs.
        /// </summary>
        private IList<StartProcessActionInfo> GetPostInstallActions(MsiInstallerMetadata metadata)
        {
            return this.PostInstallActions
                .Where(x => metadata.PostInstallActionRefs != null && metadata.PostInstallActionRefs.Contains(x.Id))
                .ToList();
        }
    }
}
