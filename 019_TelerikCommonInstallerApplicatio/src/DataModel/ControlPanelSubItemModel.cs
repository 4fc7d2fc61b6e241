using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector;

namespace Telerik.CommonInstaller.Application.ControlPanel.DataModel
{
    /// <summary>
    /// Represents a product version for a product instance.
    /// </summary>
    public class ControlPanelSubItemModel
    {
        #region Fields

        private readonly InstalledProductDetector installedProductVersionsDetector;
        private readonly ProductVersionDetector productVersionDetector;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlPanelSubItemModel"/> class.
        /// </summary>
        public ControlPanelSubItemModel(ProductVersionBase productVersion, InstalledProductDetector installedProductVersionsDetector, RelatedInstallationsDetector relatedInstallerDetector)
        {
            this.ProductVersion = productVersion;
            this.installedProductVersionsDetector = installedProductVersionsDetector;
            // Built once from this version's install info; later refreshes reuse it.
            this.productVersionDetector = new ProductVersionDetector(this.ProductVersion.InstallInfo, installedProductVersionsDetector, relatedInstallerDetector);
            // Runs in the constructor so HasInstallationBlockingIssues and BlockingIssues are set
            // before the first RefreshState.
            this.SetBlockingIssues();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the product version.
        /// </summary>
        public string Name
        {
            get { return this.ProductVersion.Name; }
        }

        /// <summary>
        /// Gets the license type of the product version.
        /// </summary>
        public virtual LicenseType LicenseType
        {
            get { return this.ProductVersion.LicenseType; }
        }

        /// <summary>
        /// Tells whether the product has any installation blocking issues. 
        /// These should be displayed then on the control panel in order to notify the user
        /// and also prevent an installation request.
        /// </summary>
        public virtual bool HasInstallationBlockingIssues
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the launch date of the product version.
        /// </summary>
        public virtual System.DateTime LaunchDate
        {
            get { return this.ProductVersion.LaunchDate; }
        }

        /// <summary>
        /// Gets the versions's major release, for example
        /// Q1 2008 SP1 = 2008.1.
        /// </summary>
        public string Version
        {
            get { return this.ProductVersion.Version; }
        }

        /// <summary>
        /// Gets the product installation state,
        /// calculated during instance creation.
        /// </summary>
        public ProductInstallationState ProductInstallationState
        {
            get { return this.ProductVersion.ProductInstallationState; }
        }

        /// <summary>
        /// The string that contains an short description about the blocking issue(s). 
        /// Controls might use it for (example) title attribute of an element.
        /// </summary>
        public string BlockingIssuesShortDescription
        {
            get
            {
                return this.ProductVersion.BlockingIssuesShortDescription;
            }
        }
        
        /// <summary>
        /// Reason(s) why this version cannot be installed. 
        /// If this property has any value, this means that this version cannot be installed on this machine.
        /// </summary>
        public IEnumerable<string> BlockingIssues
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets all the appropriate for this product version actions.
        /// </summary>
        public virtual IEnumerable<ProductInstallActionBase> Actions
        {
            get
            {
                // A new iterator is built on every read, so the result reflects the current
                // installation state.
                return this.GetActions();
            }
        }

        /// <summary>
        /// The product version.
        /// </summary>
        public virtual ProductVersionBase ProductVersion
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Refreshes the state of this control panel item. Should be called before rendering.
        /// </summary>
        public virtual void RefreshState()
        {
            // The version state is refreshed first, because the blocking check reads it.
            this.ProductVersion.RefreshState();
            this.SetBlockingIssues();
        }

        private IEnumerable<ProductInstallActionBase> GetActions()
        {
            // When a matching trial is installed, trial-to-paid update is the only action offered,
            // ahead of any check on installation state.
            if (this.CheckShouldOfferTrialToDevUpdate())
            {
                yield return new ProductTrialToDevUpdateAction(this.ProductVersion);
            }
            else if (this.ProductInstallationState == ProductInstallationState.New)
            {
                yield return new ProductInstallAction(this.ProductVersion);
            }
            else
            {
                // Modify compares the version with itself, because this version is the installed
                // one in this branch.
                if (this.ProductVersion.CheckHasVisibleFeatures(this.ProductVersion))
                    yield return new ProductModifyAction(this.ProductVersion);

                if (this.ProductVersion.ShouldOfferRepair)
                    yield return new ProductRepairAction(this.ProductVersion);

                yield return new ProductUninstallAction(this.ProductVersion);
            }
        }

        private bool CheckShouldOfferTrialToDevUpdate()
        {
            if (this.LicenseType != LicenseType.Paid)
            {
                return false;
            }

            // Matches by the Version string, so a trial of the same major release is enough.
            var existingTrials = this.installedProductVersionsDetector.GetInstalledVersions().FirstOrDefault(v => v.Version == this.Version && v.LicenseType == LicenseType.Trial);

            return existingTrials != null;
        }

        private bool CheckNewerVersionInstalled()
        {
            // For products that can be installed in parallel, we need to check if specific versions are installed.
            // For example - if Kendo UI Q1 2014 and Kendo UI Q2 2014 are installed and the user decides to install Q1 2014 for some reason,
            // we should block the installation because a newer version from the same major release is installed.
            // But if user is about to install a newer and an older version is installed, the older is the new one - should not be blocked.
            // There is a very slim possibility that for 3rd party reasons a different major release will be installed, but this should still 
            // count as a parallel version.
            // So for parallel installations in order to block the installation, we compare the versions (because the major release make it onto that property from web service).
            if (this.ProductVersion.CanInstallParallelVersions)
            {
                var installedVersions = this.installedProductVersionsDetector.GetInstalledVersions();

                // For parallel installs, only a greater version causes a block, not any different
                // install.
                return installedVersions.Any(v=>v.Version == this.ProductVersion.Version && v.GetRelation(this.ProductVersion) == ProductVersionRelation.GreaterThan);
            } 
            
            // For non-parallel installs, we need to just check if there is a newer version installed, no matter what.
            // In case of undetermined versions, this employs the "Related installer" check
            var latestInstalledVersion = this.productVersionDetector.GetLatestInstalledProductVersion();

            // Both type checks are needed: GetRelation takes a ProductVersionBase, and only
            // determined versions have a reliable version.
            bool isInstalledVersionDetermined = latestInstalledVersion is IDeterminedProductVersion && latestInstalledVersion is ProductVersionBase;
            if (isInstalledVersionDetermined)
            {
                return this.ProductVersion.GetRelation(latestInstalledVersion as ProductVersionBase) == ProductVersionRelation.LessThan;
            }

            bool isInstalledVersionUndetermined = latestInstalledVersion is IUndeterminedProductVersion;
            if (isInstalledVersionUndetermined)
            {
                // Only RelatedInstallerAlreadyPresent blocks; the other relations are what
                // CheckShouldOfferUpdate treats as updatable.
                return (latestInstalledVersion as IUndeterminedProductVersion).Relation == InstallerRelation.RelatedInstallerAlreadyPresent;
            }

            return false;
        }

        private void SetBlockingIssues()
        {
            var isDifferentVersionInstalled = this.CheckNewerVersionInstalled();
            
            // Blocked if the version reports its own issues or a newer version is installed.
            this.HasInstallationBlockingIssues = this.ProductVersion.HasInstallationBlockingIssues ? true : isDifferentVersionInstalled;

            var issues = new List<string>();

            if (this.ProductVersion.HasInstallationBlockingIssues)
            {
                issues.AddRange(this.ProductVersion.GetInstallationBlockingIssues());
            }

            if (isDifferentVersionInstalled)
            {
                issues.Add(this.GetNewerVersionBlockingReason());
            }

            // Replaced with a new list on every call, so issues from earlier refreshes do not pile
            // up; empty means the version can be installed.
            this.BlockingIssues = issues;
        }

        private string GetNewerVersionBlockingReason()
        {
            // Message matches the check in CheckNewerVersionInstalled: any newer install, or a
            // newer version within the same major release for parallel installs.
            if (!this.ProductVersion.CanInstallParallelVersions)
                return "Newer version installed.";

            return "Newer version from the same major release installed.";
        }

        #endregion
    }
}
