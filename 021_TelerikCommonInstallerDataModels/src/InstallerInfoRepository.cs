/*
 * Holds an installer catalogue read from XML (prerequisites, packages, installers, input fields,
 * post-install actions, detections, global features and time estimates) and turns the id
 * references between its entries into object references. Initialize must run once after
 * deserialization; it links composite detections, then feature conditions, installers, packages,
 * prerequisites and additional software, and most of its lookups use Single, so an unknown or
 * duplicated id throws. GetInstallerInfo instead builds a new MsiInstallerInfo from a metadata
 * string by looking ids up in these same lists, using lenient lookups that yield null or skip
 * entries. GetTelerikWebsiteDownloadInfo only packs its arguments and reads no repository state.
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
    public class InstallerInfoRepository
    {
        /// <summary>
        /// Divisor that turns byte counts into megabytes in GetInstallerInfo, e.g. 5 242 880 bytes
        /// / 1 048 576 = 5.0.
        /// </summary>
        private const long MByteSize = 0xfffff + 1; // 2^20 means 1 048 576
 
        [XmlArrayItem("Prerequisite", typeof (PrerequisiteInfo))]
        [XmlArray("Prerequisites")]
        public List<PrerequisiteInfo> Prerequisites { get; set; }

        [XmlElement("RetryCount")]
        public int RetryCount { get; set; }

        [XmlArray("AdditionalSoftwareList")]
        [XmlArrayItem("SqlServerAdditionalSoftware", typeof(SqlServerAdditionalSoftware))]
        public List<AdditionalSoftware> AdditionalSoftwareList { get; set; }

        [XmlArrayItem("Package", typeof (InstallPackage))]
        [XmlArray("Packages")]
        public List<InstallPackage> InstallPackages { get; set; }

        /// <summary>
        /// Each entry is written as an Msi or Exe element according to its runtime type; the array
        /// element takes the property name because XmlArray gives none.
        /// </summary>
        [XmlArrayItem("Msi", typeof (MsiInstallerInfo))]
        [XmlArrayItem("Exe", typeof (ExeInstallerInfo))]
        [XmlArray]
        public List<InstallerInfo> Installers { get; set; }

        /// <summary>
        /// Element names pick the concrete InputFieldInfo subtype on deserialization; the order of
        /// the attributes does not matter.
        /// </summary>
        [XmlArrayItem("FeatureSetInput", typeof(FeatureSetFieldInfo))]
        [XmlArrayItem("SqlServerInstallationInput", typeof(SqlServerInstallationInputFieldInfo))]
        [XmlArrayItem("SqlServerInput", typeof(SqlServerInputFieldInfo))]
        [XmlArrayItem("CredentialInput", typeof(CredentialFieldInfo))]
        [XmlArrayItem("InstallLocationInput", typeof(InstallLocationFieldInfo))]
        [XmlArray]
        [XmlArrayItem("LoadTestInput", typeof(LoadTestFieldInfo))]
        public List<InputFieldInfo> InputFields { get; set; }

        [XmlArrayItem("StartProcessActionInfo", typeof(StartProcessActionInfo))]
        [XmlArray("PostInstallActions")]
        public List<StartProcessActionInfo> PostInstallActions { get; set; }

        /// <summary>
        /// Order matters: Initialize lets AndList, OrList and Not entries refer only to detections
        /// listed before them.
        /// </summary>
        [XmlArrayItem("Registry", typeof (RegistryDetectionInfo))]
        [XmlArrayItem("AndList", typeof (AndListDetectionInfo))]
        [XmlArrayItem("RegistryBasedFileSystem", typeof (RegistryBasedFileSystemDetectionInfo))]
        [XmlArrayItem("Gac", typeof (GacDetectionInfo))]
        [XmlArrayItem("ProductCode", typeof (ProductCodeDetectionInfo))]
        [XmlArrayItem("MinimalVersion", typeof (MinimalVersionDetectionInfo))]
        [XmlArrayItem("MaximalVersion", typeof (MaximalVersionDetectionInfo))]
        [XmlArrayItem("Not", typeof (NotDetectionInfo))]
        [XmlArrayItem("OrList", typeof (OrListDetectionInfo))]
        [XmlArrayItem("OSVersion", typeof(OSVersionDetectionInfo))]
        [XmlArrayItem("FileSystem", typeof(FileSystemDetectionInfo))]
        [XmlArrayItem("VS2017", typeof(VS2017DetectionInfo))]
        [XmlArray]
        public List<DetectionInfoBase> Detections { get; set; }

        /// <summary>
        /// Shared defaults that FeatureInfo entries copy in Initialize when they name a
        /// GlobalFeatureId.
        /// </summary>
        [XmlArrayItem("GlobalFeature")]
        [XmlArray]
        public List<GlobalFeatureInfo> GlobalFeatures { get; set; }

        /// <summary>
        /// Looked up by Id in GetInstallerInfo to attach a TimeEstimate.
        /// </summary>
        [XmlArray]
        [XmlArrayItem("InstallerTimeEstimate")]
        public List<InstallerTimeEstimate> InstallerTimeEstimates { get; set; }

        /// <summary>
        /// Does not add the result to Installers; prerequisites, conditions, fields and actions
        /// come from the repository's lists.
        /// </summary>
        public MsiInstallerInfo GetInstallerInfo(string metadataString)
        {
            var metadata = MsiInstallerMetadata.Deserialize(metadataString);
            // Lookups are lenient: an unmatched time estimate or condition id leaves null,
            // unmatched prerequisite ids are dropped, and conditions take the first match, though
            // SingleOrDefault still throws when two entries share an id. PrerequisiteRefs is used
            // without a null check, while a null AdditionalSoftwareInfoRefs selects no software.
            // The upgrade strategy is kept as the enum name string, and the byte estimate becomes
            // megabytes.
            var info = new MsiInstallerInfo
            {
                Name = metadata.Name,
                UpgradeStrategyString = metadata.SupportsParallelMajorVersions ? UpgradeStrategy.ParallelMajorVersions.ToString() : UpgradeStrategy.SingleVersionInstalled.ToString(),
                ProductCode = metadata.ProductCode,
                UpgradeCode = metadata.UpgradeCode,
                VersionString = metadata.VersionString,
                RequiredSpaceEstimate = metadata.RequiredSpaceEstimate / (double)MByteSize,
                TimeEstimate = InstallerTimeEstimates.SingleOrDefault(x => x.Id == metadata.TimeEstimateId),
                HasRepair = metadata.HasRepair,

                Prerequisites = metadata.PrerequisiteRefs
                                        .Select(x => Prerequisites.SingleOrDefault(y => y.Id == x))
                                        .Where(x => x != null)
                                        .ToArray(),
                RequiredCondition = Detections
                                        .Where(x => x.Id == metadata.RequiredConditionRef)
                                        .FirstOrDefault(),
                BlockingCondition = Detections
                                        .Where(x => x.Id == metadata.BlockingConditionRef)
                                        .FirstOrDefault(),
                RelatedInstallersUpgradeCodes = metadata.RelatedInstallersUpgradeCodes,

                AdditionalParametersString = metadata.AdditionalParameters,

                InputFields = GetInputFields(metadata),

                AdditionalSoftwareInfos = AdditionalSoftwareList
                                        .Where(x => metadata.AdditionalSoftwareInfoRefs != null && metadata.AdditionalSoftwareInfoRefs.Contains(x.Id))
                                        .ToArray(),

                PostInstallActions = GetPostInstallActions(metadata),
            };

            return info;
        }

        /// <summary>
        /// fileSize goes in unchanged as bytes, unlike the megabyte conversion in GetInstallerInfo.
        /// </summary>
        public DownloadSourceInfo GetTelerikWebsiteDownloadInfo(string productCode, DownloadOptionFile file, LicenseType licenseType, long fileSize, string downloadName)
        {
            return new DownloadSourceInfo
            {
                RequiredSpaceInBytes = fileSize,
                TargetFileName = downloadName,
                Kind = new TelerikWebsiteDownloadSourceKind(productCode, file, licenseType),
            };
        }

        public void Initialize()
        {
            // An index loop is used because i also limits each composite's lookup to
            // Detections.Take(i). For [A, B, And(A, B)] at i = 2 both refs resolve among [A, B]; a
            // ref to itself, to a later entry, to an unknown id or to an id found twice earlier
            // makes Single throw.
            for (var i = 0; i < Detections.Count; i++)
            {
                if (Detections[i] is AndListDetectionInfo)
                {
                    var info = (AndListDetectionInfo) Detections[i];
                    // The result keeps the order of DetectionRefList.
                    info.DetectionList = info.DetectionRefList.Select(detectionRef => Detections.Take(i).Single(x => x.Id == detectionRef.Id)).ToArray();
                }
                else if (Detections[i] is OrListDetectionInfo)
                {
                    var info = (OrListDetectionInfo) Detections[i];
                    info.DetectionList = info.DetectionRefList.Select(detectionRef => Detections.Take(i).Single(x => x.Id == detectionRef.Id)).ToArray();
                }
                else if (Detections[i] is NotDetectionInfo)
                {
                    var detection = (NotDetectionInfo) Detections[i];
                    detection.Detection = Detections.Take(i).Single(x => x.Id == detection.DetectionRef.Id);
                }
            }

            // Only feature-set fields with a FeatureSetInfo have features to link; other field
            // kinds pass through unchanged.
            foreach (var inputField in InputFields)
            {
                if (inputField is FeatureSetFieldInfo)
                {
                    var featureSetInputField = (FeatureSetFieldInfo) inputField;
                    if (featureSetInputField.FeatureSetInfo != null)
                    {
                        // Nested features are flattened so that children at any depth get the same
                        // inheritance and condition linking.
                        var allFeatures = GetFeatureFlatList(featureSetInputField.FeatureSetInfo.FeatureInfos);
                        foreach (var feature in allFeatures)
                        {
                            // A global feature supplies a required condition, a preselect
                            // condition or ShouldPreselectString only where the feature leaves
                            // that value null, so a feature's own setting wins; an unknown
                            // GlobalFeatureId throws.
                            if (feature.GlobalFeatureId != null)
                            {
                                var globalFeature = GlobalFeatures.Single(x => x.Id == feature.GlobalFeatureId);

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

                            // Runs after the inheritance step, so inherited ids get resolved too;
                            // unlike composite detections, any position in Detections is allowed.
                            if (feature.PreselectConditionId != null)
                            {
                                feature.PreselectCondition = Detections.Single(x => x.Id == feature.PreselectConditionId);
                            }

                            if (feature.RequiredConditionId != null)
                            {
                                feature.RequiredCondition = Detections.Single(x => x.Id == feature.RequiredConditionId);
                            }
                        }
                    }
                }
            }

            // Each optional ref is resolved only when present; a present ref with an unmatched id
            // throws.
            foreach (var installer in Installers)
            {
                if (installer.BlockingConditionRef != null)
                {
                    installer.BlockingCondition = Detections.Single(x => x.Id == installer.BlockingConditionRef.Id);
                }

                if (installer.RequiredConditionRef != null)
                {
                    installer.RequiredCondition = Detections.Single(x => x.Id == installer.RequiredConditionRef.Id);
                }

                if (installer.InputFieldInfoRefs != null)
                {
                    // Fields come back in the order of InputFieldInfoRefs.
                    installer.InputFields = installer.InputFieldInfoRefs.Select(fieldRef => InputFields.Single(field => field.Id == fieldRef.Id)).ToArray();
                }

                if (installer is ExeInstallerInfo)
                {
                    var exe = (ExeInstallerInfo) installer;
                    if (exe.DetectionRef != null)
                    {
                        // Exe installers get their detection through SetDetectionInfo rather than
                        // a property.
                        exe.SetDetectionInfo(Detections.Single(x => x.Id == exe.DetectionRef.Id));
                    }
                }
                // Each ref must match exactly one prerequisite, in ref order.
                if (installer.PrerequisiteRefs != null)
                {
                    installer.Prerequisites = installer.PrerequisiteRefs.Select(
                        prerequisiteRef => Prerequisites.Single(prerequisite => prerequisite.Id == prerequisiteRef.Id)).ToArray();
                }
            }


            foreach (var installPackage in InstallPackages)
            {
                // InstallerRef is compared with installer ids directly; every package needs
                // exactly one matching installer.
                installPackage.Installer = Installers.Single(x => x.Id == installPackage.InstallerRef);
            }

            foreach (var prerequisite in Prerequisites)
            {
                // Every prerequisite must match exactly one package; a null or empty condition id
                // leaves PrerequisiteCondition unset.
                prerequisite.InstallPackage = InstallPackages.Single(x => x.Id == prerequisite.InstallerId);
                if (!string.IsNullOrEmpty(prerequisite.PrerequisiteConditionId))
                {
                    prerequisite.PrerequisiteCondition = Detections.Single(x => x.Id == prerequisite.PrerequisiteConditionId);
                }
            }

            foreach (var additionalSoftware in AdditionalSoftwareList)
            {
                // Same rule as for prerequisites: a package is required and the condition is
                // optional.
                additionalSoftware.Package = InstallPackages.Single(x => x.Id == additionalSoftware.PackageId);
                if (!string.IsNullOrEmpty(additionalSoftware.ConditionId))
                {
                    additionalSoftware.Condition = Detections.Single(x => x.Id == additionalSoftware.ConditionId);
                }
            }
        }

        /// <summary>
        /// Depth-first, parent before children: A with child B (child C) followed by D gives A, B,
        /// C, D.
        /// </summary>
        private static IList<FeatureInfo> GetFeatureFlatList(IList<FeatureInfo> featureInfos)
        {
            var features = new List<FeatureInfo>();
            foreach (var x in featureInfos)
            {
                features.Add(x);
                if (x.FeatureInfos != null)
                {
                    features.AddRange(GetFeatureFlatList(x.FeatureInfos));
                }
            }

            return features;
        }

        /// <summary>
        /// Joins the fields named directly by the metadata with the fields that its selected
        /// post-install actions need; Union drops entries that are equal under default equality and
        /// keeps the first occurrence. InputFieldInfoRefs is read without a null check.
        /// </summary>
        private IList<InputFieldInfo> GetInputFields(MsiInstallerMetadata metadata)
        {
            var postInstallActions = GetPostInstallActions(metadata);
            // Deferred query, evaluated again for each field that the next Where checks.
            var postInstallInputFieldIds = postInstallActions.Select(x => x.InputFieldId);
            var postInstallFields = InputFields.Where(x => postInstallInputFieldIds.Contains(x.Id));
            var refedFields = InputFields.Where(x => metadata.InputFieldInfoRefs.Contains(x.Id));
            var inputFields = refedFields.Union(postInstallFields);
            return inputFields.ToList();
        }

        /// <summary>
        /// Null PostInstallActionRefs selects no actions and returns an empty list; the result
        /// keeps the repository's order, not the ref order.
        /// </summary>
        private IList<StartProcessActionInfo> GetPostInstallActions(MsiInstallerMetadata metadata)
        {
            var selectedPostInstallActions = PostInstallActions.Where(x =>
                metadata.PostInstallActionRefs != null && metadata.PostInstallActionRefs.Contains(x.Id)).ToList();

            return selectedPostInstallActions;
        }
    }
}
