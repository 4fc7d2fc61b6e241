/*
 * Models one installable product version: it copies catalog details from ProductDetails and holds
 * the packages in InstallInfo. It answers questions about installation state, blocking issues,
 * visible features and how it relates to other versions. Most answers are computed on first read
 * and cached in nullable or null-checked fields, using the IInstallationStateDetector passed in
 * for installed/not-installed checks and RelatedProductsInstallationsDetector for related MSI
 * installations. Install fields, post-install fields and the visible feature set are built
 * together by EnsureInitialized. ProductInstallationState reads VisibleFeatureSet, so computing
 * the state also triggers that initialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.DataModel
{
    public class ProductVersion : IProductVersionInfo, IInstallable, IDeterminedProductVersion, IInstalledProductVersion
    {
        /// <summary>
        /// Shared by every state check in this class and handed to the
        /// PackageBlockingIssuesChecker, so all answers come from the same detector.
        /// </summary>
        private readonly IInstallationStateDetector installationStateDetector;

        /// <summary>
        /// Lazy caches for the matching properties below. Null means not computed yet. Once set,
        /// the nullable caches keep their value until RefreshState resets the ones it clears.
        /// </summary>
        private bool? isNewerInstalled;

        private bool? isIdenticalInstalled;

        private bool? hasBlockingIssues;

        private bool? canInstallParallelVersions;

        private bool? shouldOfferRepair;

        private ProductInstallationState? installationState;



        /// <summary>
        /// Built only inside EnsureInitialized from the non-blocked packages. RefreshState does not
        /// clear these two lists, so they keep their first value.
        /// </summary>
        private IList<IField> installFields;

        private IList<IField> postInstallFields;
        /// <summary>
        /// Cleared by RefreshState and rebuilt by EnsureInitialized, so it reflects the detector
        /// state at the last refresh.
        /// </summary>
        private VisibleFeatureSet visibleFeatureSet;

        private LaunchConditionOperator launchConditionOperator;

        private string blockingIssuesShortDescription;

        private RelatedProductsInstallationsDetector relatedInstallerDetector;

        /// <summary>
        /// Convenience constructor that supplies a new InstallationStateCache as the detector.
        /// </summary>
        public ProductVersion(int id, ProductDetails details, bool checkedByDefault, ProductType selectionType, Guid releaseId, string version, DevelopmentStage developmentStage, DateTime launchDate, LicenseType licenseType, IInstallInfo installInfo, PackagePolicy packagePolicy)
        : this(id, details, checkedByDefault, selectionType, releaseId, version, developmentStage, launchDate, licenseType, installInfo, packagePolicy, new InstallationStateCache())
        {
        }

        /// <summary>
        /// Guards only the three fields filled in EnsureInitialized. The other lazy properties are
        /// not taken under this lock.
        /// </summary>
        private readonly object initailizeLock = new object();
        /// <summary>
        /// Copies the descriptive values out of details once, so details must be non-null. Later
        /// changes to that object are not seen here.
        /// </summary>
        public ProductVersion(int id, ProductDetails details, bool checkedByDefault, ProductType selectionType, Guid releaseId, string version, DevelopmentStage developmentStage, DateTime launchDate, LicenseType licenseType, IInstallInfo installInfo, PackagePolicy packagePolicy, IInstallationStateDetector installationStateDetector)
        {
            Id = id;
            Name = details.Name;
            Description = details.ShortDescription;
            ShortName = details.ShortName;
            Code = details.ProductCode;
            Group = details.ProductGroup;
            DisplayOrder = details.DisplayOrder;
            ImageFileName = details.ImageFileName;
            BannerFileNames = details.BannerFileNames;
            IsCheckedByDefault = checkedByDefault;
            SelectionType = selectionType;
            HomePageLink = details.HomePageLink;
            SystemRequirementsLink = details.SystemRequirementsLink;
            ReleaseId = releaseId;
            Version = version;
            DevelopmentStage = developmentStage;
            LaunchDate = launchDate;
            LicenseType = licenseType;
            InstallInfo = installInfo;
            PackagePolicy = packagePolicy;
            this.installationStateDetector = installationStateDetector;
            PurchaseLink = details.PurchaseLink;
        }

        #region IInstallableCollection

        public int Id { get; private set; }

        public virtual string Name { get; protected set; }

        public virtual string ShortName { get; protected set; }

        public string Description { get; protected set; }

        public virtual string Code { get; protected set; }

        public virtual string Group { get; private set; }

        public virtual int DisplayOrder { get; private set; }

        public string ImageFileName { get; private set; }

        public virtual string BannerFileNames { get; private set; }

        public virtual bool IsCheckedByDefault { get; private set; }

        public virtual ProductType SelectionType { get; private set; }
        public string HomePageLink { get; private set; }

        public string SystemRequirementsLink { get; private set; }

        public virtual string PurchaseLink { get; private set; }
        #endregion

        #region IInstallable

        public Guid ReleaseId { get; private set; }

        public virtual string Version { get; private set; }

        public virtual DevelopmentStage DevelopmentStage { get; private set; }

        public virtual DateTime LaunchDate { get; private set; }

        public virtual LicenseType LicenseType { get; private set; }

        public virtual IInstallInfo InstallInfo { get; private set; }

        #endregion

        #region IProductVersionInfo

        /// <summary>
        /// On first read this runs GetInstallationState, which may build the visible feature set
        /// through CheckHasVisibleFeatures.
        /// </summary>
        public virtual ProductInstallationState ProductInstallationState
        {
            get
            {
                if (!installationState.HasValue)
                {
                    installationState = GetInstallationState();
                }
                return installationState.Value;
            }
        }
        public virtual bool HasInstallationBlockingIssues
        {
            get
            {
                if (!hasBlockingIssues.HasValue)
                {
                    hasBlockingIssues = LaunchConditionOperator.CheckHasInstallationBlockingIssues();
                }
                return hasBlockingIssues.Value;
            }

        }
        /// <summary>
        /// Caching depends on the text being non-empty. When the operator returns null or an empty
        /// string, it is asked again on every read.
        /// </summary>
        public string BlockingIssuesShortDescription
        {
            get
            {
                if (string.IsNullOrEmpty(blockingIssuesShortDescription))
                {
                    blockingIssuesShortDescription = LaunchConditionOperator.GetBlockingIssuesShortDescription();
                }
                return blockingIssuesShortDescription;
            }
        }

        public RelatedProductsInstallationsDetector RelatedInstallerDetector
        {
            get
            {
                if (relatedInstallerDetector == null)
                {
                    relatedInstallerDetector = new RelatedProductsInstallationsDetector();
                }
                return relatedInstallerDetector;
            }
        }

        /// <summary>
        /// Reading any of InstallFields, PostInstallFields or VisibleFeatureSet builds all three at
        /// once.
        /// </summary>
        public IList<IField> InstallFields
        {
            get
            {
                EnsureInitialized();
                return installFields;
            }
        }

        public IList<IField> PostInstallFields
        {
            get
            {
                EnsureInitialized();
                return postInstallFields;
            }
        }

        public virtual bool IsNewerInstalled
        {
            get
            {
                if (!isNewerInstalled.HasValue)
                {
                    isNewerInstalled = GetIsNewerInstalled();
                }
                return isNewerInstalled.Value;
            }
        }

        public virtual bool IsIdenticalInstalled
        {
            get
            {
                if (!isIdenticalInstalled.HasValue)
                {
                    isIdenticalInstalled = GetIsIdenticalInstalled();
                }
                return isIdenticalInstalled.Value;
            }
        }

        public bool ShouldHideLicense { get; set; }

        public virtual bool CanInstallParallelVersions
        {
            get
            {
                if (!canInstallParallelVersions.HasValue)
                {
                    canInstallParallelVersions = GetCanInstallParallelVersions();
                }
                return canInstallParallelVersions.Value;
            }
        }

        public virtual VisibleFeatureSet VisibleFeatureSet
        {
            get
            {
                EnsureInitialized();
                return visibleFeatureSet;
            }
        }

        public virtual bool ShouldOfferRepair
        {
            get
            {
                if (!shouldOfferRepair.HasValue)
                {
                    shouldOfferRepair = GetShouldOfferRepair();
                }
                return shouldOfferRepair.Value;
            }
        }

        /// <summary>
        /// Built once per instance from InstallInfo, PackagePolicy and a checker that shares this
        /// instance's detector. RefreshState does not replace it, only the results cached from it.
        /// </summary>
        protected LaunchConditionOperator LaunchConditionOperator
        {
            get
            {
                if (launchConditionOperator == null)
                {
                    var prerequisitesHelper = new PrerequisitesHelper();
                    var packageBlockingIssuesChecker =
                        new PackageBlockingIssuesChecker(
                            prerequisitesHelper,
                            installationStateDetector);
                    launchConditionOperator = new LaunchConditionOperator(InstallInfo, PackagePolicy, packageBlockingIssuesChecker);
                }
                return launchConditionOperator;
            }
        }

        protected PackagePolicy PackagePolicy { get; private set; }

        /// <summary>
        /// Compares the related-installer upgrade codes declared by this version's MSI installers
        /// with the upgrade codes of the other version's MSI installers. For example, if this
        /// version lists related codes A and B and the other has an installer with code B, the
        /// result is true. Installers with a null related-codes list are skipped, and non-MSI
        /// installers take no part on either side.
        /// </summary>
        public virtual bool CheckIsProductVersionBlocking(ProductVersion productVersion)
        {
            var installedUpgradeCodes = InstallInfo.InstallPackages.Where(p => p.Installer is MsiInstallerInfo)
                                                     .Select(p => p.Installer).Where(ii => ((MsiInstallerInfo)ii).RelatedInstallersUpgradeCodes != null)
                                                     .SelectMany(ii => ((MsiInstallerInfo)ii).RelatedInstallersUpgradeCodes);
            var upgradeCodes = productVersion.InstallInfo.InstallPackages.Where(p => p.Installer is MsiInstallerInfo)
                                                     .Select(p => p.Installer).Select(ii => ((MsiInstallerInfo)ii).UpgradeCode);
            return installedUpgradeCodes.Intersect(upgradeCodes).Count() != 0;
        }

        /// <summary>
        /// Clears the state, blocking-issue and feature caches, then rebuilds the feature set at
        /// once. The newer, identical, parallel and repair flags and both field lists stay as first
        /// computed.
        /// </summary>
        public virtual void RefreshState()
        {
            installationState = null;
            hasBlockingIssues = null;
            blockingIssuesShortDescription = null;
            visibleFeatureSet = null;
            EnsureInitialized();
        }

        /// <summary>
        /// Creates a new helper on each call and considers only non-blocked packages. Nothing here
        /// is cached.
        /// </summary>
        public IEnumerable<Prerequisite> GetMissingPrerequisites()
        {
            return new PrerequisitesHelper()
                .GetMissingNotBlockedPrerequisites(InstallInfo.GetNonBlockedPackages())
                .Select(p => Prerequisite.Create(p));
        }

        public virtual IEnumerable<string> GetInstallationBlockingIssues()
        {
            return LaunchConditionOperator.GetInstallationBlockingIssues();
        }
        
        /// <summary>
        /// True when any installation related to this MSI installer is reported as a newer version.
        /// The private overload applies this to every MSI installer of the version.
        /// </summary>
        public bool GetIsNewerInstalled(IMsiInstallerInfo installerInfo)
        {
            return RelatedInstallerDetector.GetRelatedInstallations(installerInfo)
                                   .Any(x => x.Relation == InstallerRelation.NewerVersion);
        }
        #endregion

        /// <summary>
        /// Fills each of the three fields only while it is null. This makes repeated calls cheap,
        /// and after RefreshState only the feature set is recomputed.
        /// </summary>
        internal void EnsureInitialized()
        {
            lock (initailizeLock)
            {
                if (installFields == null)
                {
                    installFields = GetInstallFields();
                }

                if (postInstallFields == null)
                {
                    postInstallFields = GetPostInstallFields();
                }

                if (visibleFeatureSet == null)
                {
                    visibleFeatureSet = GetVisibleFeatureSet();
                }
            }
        }



        /// <summary>
        /// Reading productVersion.VisibleFeatureSet triggers that instance's EnsureInitialized. A
        /// set with zero visible features counts the same as none.
        /// </summary>
        internal virtual bool CheckHasVisibleFeatures(ProductVersion productVersion)
        {
            if (productVersion.VisibleFeatureSet == null
                    || productVersion.VisibleFeatureSet.VisibleFeatures.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the relation of every MSI installer here to every MSI installer of the other
        /// version, so two installers against three give six entries. GetRelation then reduces them
        /// to one value. If either side has no MSI installers, the list is empty and the result is
        /// None.
        /// </summary>
        internal virtual ProductVersionRelation GetRelation(ProductVersion productVersion)
        {
            List<InstallerRelation> relations = new List<InstallerRelation>();

            var installers = InstallInfo.InstallPackages.Select(p => p.Installer).OfType<IMsiInstallerInfo>().ToArray();

            var productVersionInstallers = productVersion.InstallInfo.InstallPackages.Select(p => p.Installer).OfType<IMsiInstallerInfo>().ToArray();

            foreach (var installer in installers)
            {
                foreach (var productVersionInstaller in productVersionInstallers)
                {
                    relations.Add(installer.GetRelation(productVersionInstaller));
                }                    
            }

            return GetRelation(relations);
        }

        /// <summary>
        /// Walks the flattened features of all sets and keeps each feature whose global id matches.
        /// It also keeps the feature's direct children that either carry the same id or have no
        /// global id and no blocking issue. Distinct drops any feature added more than once along
        /// these paths.
        /// </summary>
        private IList<Feature> GetFeaturesByGlobalFeatureId(IEnumerable<FeatureSet> featureSets, string globalFeatureId)
        {
            var result = new List<Feature>();
            foreach (var item in featureSets.SelectMany(f => f.FeaturesAsFlatList))
            {
                if (item.GlobalFeatureId == globalFeatureId)
                {
                    result.Add(item);
                    if (item.Features != null && item.Features.Count() > 0)
                    {
                        var res = item.Features.Where(f=>
                                                        (string.IsNullOrEmpty(f.GlobalFeatureId) 
                                                         && !GetHasInstallationBlockingIssues(f)) 
                                                         || f.GlobalFeatureId == globalFeatureId).ToList();
                        result.AddRange(res);
                    }
                }
            }
            return result.Distinct().ToList();
        }

        /// <summary>
        /// Precedence: any ConflictingVersion wins, then any PreviousVersion. Otherwise the
        /// non-None relations must all be equal to be reported. For example, None, Newer, Newer
        /// gives the mapped Newer, while Identical, Newer gives None.
        /// </summary>
        private ProductVersionRelation GetRelation(List<InstallerRelation> relations)
        {
            if (relations.Contains(InstallerRelation.ConflictingVersion))
            {
                return ProductVersionRelation.ConflictingVersion;
            }

            if (relations.Contains(InstallerRelation.PreviousVersion))
            {
                return ProductVersionRelation.PreviousVersion;
            }

            var filteredRelations = relations.Where(r => r != InstallerRelation.None).ToArray();

            if (filteredRelations.Count() == 0)
            {
                return ProductVersionRelation.None;
            }

            if (!filteredRelations.All(r => r == filteredRelations[0]))
            {
                return ProductVersionRelation.None;
            }

            return filteredRelations.First().ToProductVersionRelation();
        }
        private bool GetHasInstallationBlockingIssues(IList<Feature> features)
        {
            return features.Any(x => GetHasInstallationBlockingIssues(x));
        }
        /// <summary>
        /// A feature is blocked only when it has a required condition and the detector reports that
        /// condition NotInstalled. A feature without a condition, or whose condition is in any
        /// other state, is not blocked.
        /// </summary>
        private bool GetHasInstallationBlockingIssues(Feature feature)
        {
            return feature.RequiredCondition != null &&
                   installationStateDetector.GetInstallationState(feature.RequiredCondition) == Detection.InstallationState.NotInstalled;
        }

        /// <summary>
        /// Produces one VisibleFeature per global feature that has matching features, in the order
        /// the retriever lists them. It also records whether any of them is an optional choice on a
        /// fresh install.
        /// </summary>
        private VisibleFeatureSet GetVisibleFeatureSet()
        {
            var visibleFeatures = new List<VisibleFeature>();
            var hasAnyOptionalFeaturesNotInstalled = false;

            //NOTE: Get all feature sets
            var featureSets =
                InstallInfo.GetNonBlockedPackages()
                            .SelectMany(ip => FieldRepository.Instance.GetInstallFields(ip.Installer))
                            .OfType<FeatureSetField>()
                            .Select(f => f.FeatureSet)
                            .ToArray();

            // Looks at all packages, blocked ones included. If any installer is already installed,
            // the product is treated as an existing installation when enabled is decided below.
            var installersAlreadyInstalled = InstallInfo.InstallPackages
                                                        .Select(ip => ip.Installer)
                                                        .Any(i => installationStateDetector.GetInstallationState(i) == Detection.InstallationState.Installed);
            
            var globalFeaturesRetriever = new GlobalFeaturesRetriever();
            foreach (var globalFeature in globalFeaturesRetriever.GlobalFeatures)
            {
                var globalFeatureId = globalFeature.Id;

                var features = GetFeaturesByGlobalFeatureId(featureSets, globalFeatureId);
                if (features.Count != 0)
                {
                    bool enabled;

                    // True when every non-optional feature is installed. It is also true when all
                    // features are optional, because All over an empty sequence is true.
                    var shouldDisplaySelectedFeature = 
                        features.Where(f => !f.IsOptional)
                        .All(f => f.IsInstalled);

                    var hasInstallationBlockingIssues = GetHasInstallationBlockingIssues(features);
                    var shouldPreselect = features.All(x => x.CheckShouldPreselect());

                    // For an existing installation, a feature is enabled exactly when its required
                    // parts are installed. On a fresh install it is enabled only if nothing blocks
                    // it and every feature asks to be preselected. For example, two features where
                    // one does not preselect give false.
                    if (installersAlreadyInstalled)
                    {
                        enabled = shouldDisplaySelectedFeature;
                    }
                    else
                    {
                        enabled = !hasInstallationBlockingIssues && shouldPreselect;
                    }

                    // Only a fresh install can report an optional feature. This happens when some
                    // feature is not preselected and none of them is blocked.
                    var hasOptionalFeatureNotInstalled = !installersAlreadyInstalled && !shouldPreselect && !hasInstallationBlockingIssues;
                    hasAnyOptionalFeaturesNotInstalled = hasAnyOptionalFeaturesNotInstalled || hasOptionalFeatureNotInstalled;

                    visibleFeatures.Add(
                        new VisibleFeature(features, globalFeature.Id, globalFeature.DisplayName, 
                            globalFeature.Order,
                            hasInstallationBlockingIssues, GetInstallationBlockingIssuesInfo(features), 
                            enabled, shouldDisplaySelectedFeature));
                }
            }

            return new VisibleFeatureSet(visibleFeatures, hasAnyOptionalFeaturesNotInstalled);
        }

        /// <summary>
        /// Produces one sentence per distinct missing condition name, joined by single spaces. For
        /// example, two features missing the same condition give one sentence. With no missing
        /// conditions it returns an empty string, which avoids Aggregate throwing on an empty
        /// sequence.
        /// </summary>
        private string GetInstallationBlockingIssuesInfo(IList<Feature> features)
        {
            var missingConditionDependentFeatureConditions =
                features
                .Where(x => x.RequiredCondition != null &&
                    installationStateDetector.GetInstallationState(x.RequiredCondition) == Detection.InstallationState.NotInstalled);

            var featureConditionsMessages = 
                missingConditionDependentFeatureConditions
                .Select(x => $"Requires {x.RequiredCondition.Name}.")
                .Distinct();

            if (featureConditionsMessages.Any())
            {
                return featureConditionsMessages.Aggregate((a, b) => a + " " + b);
            }

            return string.Empty;
        }

        private ProductInstallationState GetInstallationState()
        {
            // Checked over all packages, blocked ones included. A version with no packages also
            // lands here, since All over nothing is true.
            if (InstallInfo.InstallPackages.Select(ip => ip.Installer).All(i => installationStateDetector.GetInstallationState(i) == Detection.InstallationState.NotInstalled))
            {
                return ProductInstallationState.NotInstalled;
            }

            // Without visible features, completeness is judged by installer state: every
            // non-blocked installer must be installed for FullyInstalled.
            if (!CheckHasVisibleFeatures(this))
            {
                if (InstallInfo.GetNonBlockedPackages().Select(ip => ip.Installer).All(i => installationStateDetector.GetInstallationState(i) == Detection.InstallationState.Installed))
                {
                    return ProductInstallationState.FullyInstalled;
                }

                return ProductInstallationState.PartiallyInstalled;
            }

            // With visible features, blocked features are ignored. The product is fully installed
            // when every remaining feature reports installed, including when all features are
            // blocked.
            if (VisibleFeatureSet.VisibleFeatures.Where(vf => !vf.HasInstallationBlockingIssues).All(vf => vf.IsInstalled))
            {
                return ProductInstallationState.FullyInstalled;
            }

            return ProductInstallationState.PartiallyInstalled;
        }
        
        /// <summary>
        /// Concatenates the fields the repository gives for each non-blocked package, in package
        /// order.
        /// </summary>
        private IList<IField> GetInstallFields()
        {
            return InstallInfo.GetNonBlockedPackages()
                .SelectMany(ip => FieldRepository.Instance.GetInstallFields(ip.Installer))
                .ToList();           
        }

        private IList<IField> GetPostInstallFields()
        {
            return InstallInfo.GetNonBlockedPackages()
                .SelectMany(ip => FieldRepository.Instance.GetPostInstallFields(ip.Installer))
                .ToList();            
        }

        private bool GetIsNewerInstalled()
        {
            return InstallInfo.InstallPackages.Select(x => x.Installer)
                        .OfType<IMsiInstallerInfo>()
                        .Any(x => GetIsNewerInstalled(x));
        }

        private bool GetIsIdenticalInstalled()
        {
            return InstallInfo.InstallPackages.Select(x => x.Installer)
                        .OfType<IMsiInstallerInfo>()
                        .Any(x => GetIsIdenticalInstalled(x));
        }

        private bool GetIsIdenticalInstalled(IMsiInstallerInfo installerInfo)
        {
            return RelatedInstallerDetector.GetRelatedInstallations(installerInfo)
                        .Any(x => x.Relation == InstallerRelation.Identical);
        }        

        /// <summary>
        /// True if at least one MSI installer uses either parallel major-version strategy. Other
        /// strategies and non-MSI installers leave it false.
        /// </summary>
        private bool GetCanInstallParallelVersions()
        {
            return InstallInfo.InstallPackages.Select(x => x.Installer)
                        .OfType<IMsiInstallerInfo>()
                        .Any(x => x.UpgradeStrategy == UpgradeStrategy.ParallelMajorVersions
                        || x.UpgradeStrategy == UpgradeStrategy.SemanticParallelMajorVersions);
        }
        /// <summary>
        /// True if at least one MSI installer declares repair support. Non-MSI installers are
        /// ignored.
        /// </summary>
        private bool GetShouldOfferRepair()
        {
            return InstallInfo.InstallPackages.Select(p => p.Installer).Any(i => i is IMsiInstallerInfo && ((IMsiInstallerInfo)i).HasRepair);
        }
    }
}
