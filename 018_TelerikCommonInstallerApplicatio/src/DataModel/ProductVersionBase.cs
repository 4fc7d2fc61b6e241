/*
 * Models one installable product version: it stores descriptive data, install info and an install
 * strategy, and answers install-related questions from the installers in its packages. Most
 * answers are computed on first read and cached in nullable or null-checked fields, and
 * RefreshState clears only some of them. EnsureInitialized builds the input fields and the visible
 * feature set together under a lock, from fields that FieldRepository returns for non-blocked
 * packages. The installation state in turn reads that feature set. Comparisons with another
 * version match MSI upgrade codes or pair up per-installer relations.
 */
namespace Telerik.CommonInstaller.Application.DataModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telerik.CommonInstaller.Application.DataModel.Fields;
    using Telerik.CommonInstaller.Application.DataModel.Features;
    using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;
    using Telerik.CommonInstaller.Application.Helpers;
    using Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector;
    using Telerik.CommonInstaller.DataModels;
    using Telerik.CommonInstaller.DataModels.Detection;
    using Telerik.CommonInstaller.DataModels.Interfaces;
    using Telerik.CommonInstaller.Detection;
    using UpgradeStrategy = DataModels.UpgradeStrategy;

    public class ProductVersionBase : IProductVersionInfo, IInstallable, IDeterminedProductVersion, IInstalledProductVersion
    {
        /// <summary>
        /// Guards only the one-time building of fields and visibleFeatureSet in EnsureInitialized;
        /// the other caches are filled without locking.
        /// </summary>
        private readonly object initailizeLock = new object();

        /// <summary>
        /// Null means not computed yet; the first read of IsNewerInstalled fills it, and
        /// RefreshState never clears it, so the value stays for the object's lifetime.
        /// </summary>
        private bool? isNewerInstalled;

        private bool? isIdenticalInstalled;

        private bool? hasBlockingIssues;

        private bool? canInstallParallelVersions;

        private bool? shouldOfferRepair;

        /// <summary>
        /// Cleared by RefreshState, so the next read of ProductInstallationState queries the
        /// detector again.
        /// </summary>
        private ProductInstallationState? installationState;

        private IList<IField> fields;

        private VisibleFeatureSet visibleFeatureSet;

        /// <summary>
        /// Created on first use by the LaunchConditionOperator property and then reused, including
        /// after RefreshState.
        /// </summary>
        private LaunchConditionOperator launchConditionOperator;

        /// <summary>
        /// The getter treats an empty string the same as null, so an empty description is fetched
        /// again on every read.
        /// </summary>
        private string blockingIssuesShortDescription;

        private RelatedProductsInstallationsDetector relatedInstallerDetector;

        /// <summary>
        /// Set only in a constructor and shared with the blocking-issues checker and every
        /// installation-state query in this class.
        /// </summary>
        private readonly IInstallationStateDetector installationStateDetector;

        /// <summary>
        /// Delegates to the internal constructor and supplies a new InstallationStateDetector as
        /// the default detector.
        /// </summary>
        public ProductVersionBase(
            string name,
            string description,
            string code,
            string group,
            string imageFileName,
            string version,
            DateTime launchDate,
            LicenseType licenseType,
            IInstallInfo installInfo,
            IInstallStrategy installStrategy)
            : this(
                name,
                description,
                code,
                group,
                imageFileName,
                version,
                launchDate,
                licenseType,
                installInfo,
                installStrategy,
                new InstallationStateDetector())
        {
        }

        /// <summary>
        /// Stores every argument as given, without checks; most later computations dereference
        /// InstallInfo, so a null there fails only when those members are first used.
        /// </summary>
        internal ProductVersionBase(
            string name,
            string description,
            string code,
            string group,
            string imageFileName,
            string version,
            DateTime launchDate,
            LicenseType licenseType,
            IInstallInfo installInfo,
            IInstallStrategy installStrategy,
            IInstallationStateDetector installationStateDetector)
        {
            this.Name = name;
            this.Description = description;
            this.Code = code;
            this.Group = group;
            this.ImageFileName = imageFileName;
            this.Version = version;
            this.LaunchDate = launchDate;
            this.LicenseType = licenseType;
            this.InstallInfo = installInfo;
            this.InstallStrategy = installStrategy;
            this.installationStateDetector = installationStateDetector;
        }

        public virtual string Name { get; protected set; }

        public string Description { get; protected set; }

        public virtual string Code { get; protected set; }

        public virtual string Group { get; private set; }

        public string ImageFileName { get; private set; }

        public virtual string Version { get; private set; }

        public virtual DateTime LaunchDate { get; private set; }

        public virtual LicenseType LicenseType { get; private set; }

        public virtual IInstallInfo InstallInfo { get; private set; }

        /// <summary>
        /// The first read runs GetInstallationState, which may in turn build the visible feature
        /// set through EnsureInitialized.
        /// </summary>
        public virtual ProductInstallationState ProductInstallationState
        {
            get
            {
                if (!this.installationState.HasValue)
                {
                    this.installationState = this.GetInstallationState();
                }

                return this.installationState.Value;
            }
        }

        public virtual bool HasInstallationBlockingIssues
        {
            get
            {
                if (!this.hasBlockingIssues.HasValue)
                {
                    // Uses the launch condition operator, not the private feature-level
                    // GetHasInstallationBlockingIssues; the result is cached until RefreshState.
                    this.hasBlockingIssues = this.LaunchConditionOperator.CheckHasInstallationBlockingIssues();
                }

                return this.hasBlockingIssues.Value;
            }
        }

        public string BlockingIssuesShortDescription
        {
            get
            {
                if (string.IsNullOrEmpty(this.blockingIssuesShortDescription))
                {
                    this.blockingIssuesShortDescription =
                        this.LaunchConditionOperator.GetBlockingIssuesShortDescription();
                }

                return this.blockingIssuesShortDescription;
            }
        }

        public RelatedProductsInstallationsDetector RelatedInstallerDetector
        {
            get
            {
                if (this.relatedInstallerDetector == null)
                {
                    this.relatedInstallerDetector = new RelatedProductsInstallationsDetector();
                }

                return this.relatedInstallerDetector;
            }
        }

        public IList<IField> Fields
        {
            get
            {
                // Builds both the fields and the visible feature set if either is missing, not
                // just the fields.
                this.EnsureInitialized();

                return this.fields;
            }
        }

        public virtual bool IsNewerInstalled
        {
            get
            {
                if (!this.isNewerInstalled.HasValue)
                {
                    this.isNewerInstalled = this.GetIsNewerInstalled();
                }

                return this.isNewerInstalled.Value;
            }
        }

        public virtual bool IsIdenticalInstalled
        {
            get
            {
                if (!this.isIdenticalInstalled.HasValue)
                {
                    this.isIdenticalInstalled = this.GetIsIdenticalInstalled();
                }

                return this.isIdenticalInstalled.Value;
            }
        }

        public bool ShouldHideLicense { get; set; }

        public virtual bool CanInstallParallelVersions
        {
            get
            {
                if (!this.canInstallParallelVersions.HasValue)
                {
                    this.canInstallParallelVersions = this.GetCanInstallParallelVersions();
                }

                return this.canInstallParallelVersions.Value;
            }
        }

        public virtual VisibleFeatureSet VisibleFeatureSet
        {
            get
            {
                // After RefreshState, EnsureInitialized rebuilds this set, so it reflects the
                // current detector results while Fields does not.
                this.EnsureInitialized();

                return this.visibleFeatureSet;
            }
        }

        public virtual bool ShouldOfferRepair
        {
            get
            {
                if (!this.shouldOfferRepair.HasValue)
                {
                    this.shouldOfferRepair = this.GetShouldOfferRepair();
                }

                return this.shouldOfferRepair.Value;
            }
        }

        /// <summary>
        /// True when any related-installer upgrade code listed by this version's MSI installers
        /// equals the UpgradeCode of one of the other version's MSI installers. For example,
        /// related codes {A, B} against upgrade codes {B} intersect in {B}, so the result is true.
        /// The check tests the concrete MsiInstallerInfo type, unlike GetRelation, which uses
        /// IMsiInstallerInfo.
        /// </summary>
        public virtual bool CheckIsProductVersionBlocking(ProductVersionBase productVersion)
        {
            var msiInstallers =
                this.InstallInfo.InstallPackages.Where(p => p.Installer is MsiInstallerInfo).Select(p => p.Installer);

            // Installers whose RelatedInstallersUpgradeCodes is null are skipped before
            // flattening, so they contribute no codes.
            var thisRelatedInstallersUpgradeCodes = msiInstallers.Where(
                ii => ((MsiInstallerInfo)ii).RelatedInstallersUpgradeCodes != null)
                .SelectMany(
                    ii => ((MsiInstallerInfo)ii).RelatedInstallersUpgradeCodes);

            var productVersionInstallers =
                productVersion.InstallInfo.InstallPackages.Where(p => p.Installer is MsiInstallerInfo)
                    .Select(p => p.Installer);

            var productVersionUpgradeCodes = productVersionInstallers.Select(
                ii => ((MsiInstallerInfo)ii).UpgradeCode);

            var upgradeCodesIntersection = thisRelatedInstallersUpgradeCodes.Intersect(productVersionUpgradeCodes);

            // An empty intersection, including the case where either side has no MSI installers,
            // gives false.
            var isBlocking = upgradeCodesIntersection.Count() != 0;

            return isBlocking;
        }

        /// <summary>
        /// The first access builds the operator with a new PrerequisitesHelper and the shared
        /// detector; later accesses return that same instance.
        /// </summary>
        protected LaunchConditionOperator LaunchConditionOperator
        {
            get
            {
                if (this.launchConditionOperator == null)
                {
                    var prerequisitesHelper = new PrerequisitesHelper();
                    var packageBlockingIssuesChecker = new PackageBlockingIssuesChecker(prerequisitesHelper, this.installationStateDetector);

                    this.launchConditionOperator = new LaunchConditionOperator(
                        this.InstallInfo,
                        this.InstallStrategy,
                        packageBlockingIssuesChecker);
                }

                return this.launchConditionOperator;
            }
        }

        protected IInstallStrategy InstallStrategy { get; private set; }

        public virtual void RefreshState()
        {
            // Clears only the installation state, the blocking-issue flag and description and the
            // feature set. Fields and newer/identical/parallel/repair results remain cached.
            this.installationState = null;
            this.hasBlockingIssues = null;
            this.blockingIssuesShortDescription = null;
            this.visibleFeatureSet = null;

            // Rebuilds the feature set at once, so VisibleFeatureSet is already populated after a
            // refresh; fields stay non-null and are not rebuilt.
            this.EnsureInitialized();
        }

        /// <summary>
        /// Considers only non-blocked packages and creates a new PrerequisitesHelper on each call;
        /// the Select projection is deferred, so Prerequisite.Create runs when the result is
        /// enumerated.
        /// </summary>
        public IEnumerable<Prerequisite> GetMissingPrerequisites()
        {
            return
                new PrerequisitesHelper().GetMissingNotBlockedPrerequisites(this.InstallInfo.GetNonBlockedPackages())
                    .Select(p => Prerequisite.Create(p));
        }

        public virtual IEnumerable<string> GetInstallationBlockingIssues()
        {
            return this.LaunchConditionOperator.GetInstallationBlockingIssues();
        }

        internal void EnsureInitialized()
        {
            // Each part is built only if it is still null, so concurrent first reads of Fields or
            // VisibleFeatureSet build it at most once.
            lock (this.initailizeLock)
            {
                if (this.fields == null)
                {
                    this.fields = this.GetInputFields();
                }

                if (this.visibleFeatureSet == null)
                {
                    this.visibleFeatureSet = this.GetVisibleFeatureSet();
                }
            }
        }

        /// <summary>
        /// Inspects the argument rather than this instance; reading VisibleFeatureSet first runs
        /// that object's EnsureInitialized. A null set or zero visible features gives false.
        /// </summary>
        internal virtual bool CheckHasVisibleFeatures(ProductVersionBase productVersion)
        {
            if (productVersion.VisibleFeatureSet == null || productVersion.VisibleFeatureSet.VisibleFeatures.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Pairs every MSI installer of this version with every MSI installer of the other, so 2
        /// and 3 installers give 6 relations. After None values are dropped, the remaining
        /// relations must all be equal: {NewerVersion, NewerVersion} maps through
        /// ToProductVersionRelation, while {NewerVersion, Identical} or an empty set gives None.
        /// </summary>
        internal virtual ProductVersionRelation GetRelation(ProductVersionBase productVersion)
        {
            var relations = new List<InstallerRelation>();

            var thisPackageMsiInstallerInfos =
                this.InstallInfo.InstallPackages.Select(p => p.Installer)
                    .OfType<IMsiInstallerInfo>()
                    .ToArray();

            var otherPackageMsiInstallerInfos =
                productVersion.InstallInfo.InstallPackages.Select(p => p.Installer)
                    .OfType<IMsiInstallerInfo>()
                    .ToArray();

            foreach (var thisPackageMsiInstallerInfo in thisPackageMsiInstallerInfos)
            {
                foreach (var productVersionMsiInstallerInfo in otherPackageMsiInstallerInfos)
                {
                    var relation = thisPackageMsiInstallerInfo.GetRelation(productVersionMsiInstallerInfo);
                    relations.Add(relation);
                }
            }

            var differentRelations = relations.Where(r => r != InstallerRelation.None).ToArray();

            // No relation at all or related installers that disagree
            if (differentRelations.Count() == 0 || !differentRelations.All(r => r == differentRelations[0]))
            {
                return ProductVersionRelation.None;
            }

            return differentRelations.First().ToProductVersionRelation();
        }

        /// <summary>
        /// True if any feature has a RequiredCondition that the detector reports as Missing;
        /// features without a condition never block.
        /// </summary>
        private bool GetHasInstallationBlockingIssues(IList<Feature> features)
        {
            return features.Any(
                x =>
                x.RequiredCondition != null
                && this.installationStateDetector.GetInstallationState(x.RequiredCondition)
                == InstallationState.Missing);
        }

        /// <summary>
        /// Collects every feature from the flattened lists whose GlobalFeatureId matches, plus the
        /// direct children of each match. Distinct then removes features that were added twice, for
        /// example a child that also matched by itself in the flat list.
        /// </summary>
        private static IList<Feature> GetFeaturesByGlobalFeatureId(
            IEnumerable<FeatureSet> featureSets,
            string globalFeatureId)
        {
            var features = new List<Feature>();

            foreach (var feature in featureSets.SelectMany(f => f.FeaturesAsFlatList))
            {
                if (feature.GlobalFeatureId == globalFeatureId)
                {
                    features.Add(feature);

                    if (feature.Features != null && feature.Features.Count() > 0)
                    {
                        features.AddRange(feature.Features.ToList());
                    }
                }
            }

            return features.Distinct().ToList();
        }

        private VisibleFeatureSet GetVisibleFeatureSet()
        {
            var visibleFeatures = new List<VisibleFeature>();
            bool haveVisibleFeatures = false;

            // Collect feature sets from all non-blocked packages
            var nonBlockingFields = this.InstallInfo.GetNonBlockedPackages()
                .SelectMany(ip => FieldRepository.Instance.GetFields(ip.Installer));

            // Only FeatureSetField entries contribute. ToArray materializes the query, so the
            // repository is not queried again for each global feature in the loop.
            var featureSets = nonBlockingFields.OfType<FeatureSetField>().Select(f => f.FeatureSet).ToArray();

            // true if any installer of the product is present
            bool isInstalled =
                InstallInfo.InstallPackages.Select(ip => ip.Installer)
                    .Any(i => installationStateDetector.GetInstallationState((IDetectableComponent)i) == InstallationState.Present);

            // Global features are visited in the helper's order, and ones with no matching feature
            // are skipped, so they get no VisibleFeature.
            foreach (var globalFeature in GlobalFeaturesHelper.Instance.GlobalFeatures)
            {
                var globalFeatureId = globalFeature.Id;
                
                // Get all features with the current global feature id.
                var features = GetFeaturesByGlobalFeatureId(featureSets, globalFeatureId);
                
                if (features.Count == 0)
                {
                    continue;
                }

                bool isPreselected;
                // Optional features are ignored; if every matched feature is optional, All over
                // the empty sequence makes isPresent true.
                bool isPresent = features.Where(f => !f.IsOptional).All(f => f.IsInstalled);
                bool hasInstallationBlockingIssues = GetHasInstallationBlockingIssues(features);
                bool shouldPreselect = features.All(f => f.CheckShouldPreselect());

                // When any installer of the product is present, preselection mirrors what is
                // installed. Otherwise a feature is preselected only if it has no blocking issue
                // and every matched feature wants preselection.
                if (isInstalled)
                {
                    isPreselected = isPresent;
                }
                else
                {
                    isPreselected = hasInstallationBlockingIssues ? false : shouldPreselect;
                }

                // Example: the product is not installed, one feature's CheckShouldPreselect is
                // false and nothing is blocked, so the feature is selectable and not preselected.
                // Once the product is installed, no feature is selectable.
                bool isSelectable = !isInstalled && !shouldPreselect && !hasInstallationBlockingIssues;
                // Acts as a running OR: once any global feature is selectable, the set reports
                // that it has visible features.
                haveVisibleFeatures = haveVisibleFeatures ? true : isSelectable;

                // The blocking message is computed separately from the flag and queries the
                // detector again for the same conditions.
                visibleFeatures.Add(new VisibleFeature(features, globalFeature.Id, globalFeature.DisplayName, globalFeature.Order, hasInstallationBlockingIssues, GetInstallationBlockingIssuesInfo(features), isPreselected, isPresent));
            }

            return new VisibleFeatureSet(visibleFeatures, haveVisibleFeatures);
        }

        /// <summary>
        /// Two features requiring X and one requiring Y give "Requires X. Requires Y.", with
        /// duplicates removed by Distinct; without missing conditions the result is an empty
        /// string.
        /// </summary>
        private string GetInstallationBlockingIssuesInfo(IList<Feature> features)
        {
            var messages = features.Where(
                x =>
                x.RequiredCondition != null
                && this.installationStateDetector.GetInstallationState(x.RequiredCondition) == InstallationState.Missing)
                .Select(x => string.Format("Requires {0}.", x.RequiredCondition.Name)).Distinct();

            if (messages.Any())
            {
                return messages.Aggregate((a, b) => a + " " + b);
            }

            return string.Empty;
        }
      
        /// <summary>
        /// Every installer is cast to IDetectableComponent, so each one must implement it. An empty
        /// package list also counts as NotInstalled, because All over no items is true.
        /// </summary>
        private ProductInstallationState GetInstallationState()
        {
            // Check if no installer of the product is present
            if (InstallInfo.InstallPackages.Select(ip => ip.Installer).All(i => installationStateDetector.GetInstallationState((IDetectableComponent)i) == InstallationState.Missing))
            {
                return ProductInstallationState.NotInstalled;
            }

            // Without visible features, the product counts as fully installed only if every
            // installer of a non-blocked package is Present.
            if (!this.CheckHasVisibleFeatures(this))
            {
                var installers = InstallInfo.GetNonBlockedPackages().Select(ip => ip.Installer);
                if (installers.All(i => installationStateDetector.GetInstallationState((IDetectableComponent)i) == InstallationState.Present))
                {
                    return ProductInstallationState.FullyInstalled;
                }

                return ProductInstallationState.PartiallyInstalled;
            }

            // Visible features with blocking issues are ignored; every other feature must be
            // installed for FullyInstalled.
            if (this.VisibleFeatureSet.VisibleFeatures.Where(vf => !vf.HasInstallationBlockingIssues).All(vf => vf.IsInstalled))
            {
                return ProductInstallationState.FullyInstalled;
            }

            return ProductInstallationState.PartiallyInstalled;
        }

        /// <summary>
        /// The list is built eagerly, and RefreshState never resets it, so it keeps the fields from
        /// the first build.
        /// </summary>
        private IList<IField> GetInputFields()
        {
            var inputFields =
                this.InstallInfo.GetNonBlockedPackages()
                    .SelectMany(ip => FieldRepository.Instance.GetFields(ip.Installer)).ToList();

            return inputFields;
        }

        /// <summary>
        /// True if the related-installation detector reports a NewerVersion relation for any MSI
        /// installer of this version.
        /// </summary>
        private bool GetIsNewerInstalled()
        {
            return this.InstallInfo.InstallPackages.Select(x => x.Installer).OfType<IMsiInstallerInfo>().Any(x => this.GetIsNewerInstalled(x));
        }

        /// <summary>
        /// Asks the shared RelatedInstallerDetector for the installations related to one MSI
        /// installer and looks for a NewerVersion relation among them.
        /// </summary>
        public bool GetIsNewerInstalled(IMsiInstallerInfo installerInfo)
        {
            var relatedInstallations = this.RelatedInstallerDetector.GetRelatedInstallations(installerInfo);
            return relatedInstallations.Any(x => x.Relation == InstallerRelation.NewerVersion);
        }

        /// <summary>
        /// True if any MSI installer of this version has an installation related to it as
        /// Identical.
        /// </summary>
        private bool GetIsIdenticalInstalled()
        {
            return this.InstallInfo.InstallPackages.Select(x => x.Installer).OfType<IMsiInstallerInfo>().Any(x => this.GetIsIdenticalInstalled(x));
        }

        private bool GetIsIdenticalInstalled(IMsiInstallerInfo installerInfo)
        {
            var relatedInstallations = this.RelatedInstallerDetector.GetRelatedInstallations(installerInfo);
            return relatedInstallations.Any(x => x.Relation == InstallerRelation.Identical);
        }

        /// <summary>
        /// True if at least one MSI installer uses the ParallelVersioned upgrade strategy; non-MSI
        /// installers are ignored.
        /// </summary>
        private bool GetCanInstallParallelVersions()
        {
            return this.InstallInfo.InstallPackages.Select(x => x.Installer).OfType<IMsiInstallerInfo>().Any(x => x.UpgradeStrategy == UpgradeStrategy.ParallelVersioned);
        }

        private bool GetShouldOfferRepair()
        {
            // Only MSI installers are checked; one whose HasRepair is true is enough to offer
            // repair.
            return this.InstallInfo.InstallPackages.Select(p => p.Installer).Any(i => i is IMsiInstallerInfo && ((IMsiInstallerInfo)i).HasRepair);
        }
    }
}
