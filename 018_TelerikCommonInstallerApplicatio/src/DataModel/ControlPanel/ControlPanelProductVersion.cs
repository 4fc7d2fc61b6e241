/*
 * Models one product as shown in the control panel and derives which actions the user may take on
 * it from its license state and from what a detector reports as already installed. Create builds
 * the object and then calls RefreshState, which asks the detector for the latest installed version
 * and then rebuilds Actions from GetProductActions. Actions stays null until RefreshState has run.
 * Update offers come from CheckShouldOfferUpdate, which compares the installed version against
 * this one by launch date and license type, or else by its installer relation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;
using Telerik.CommonInstaller.Application.Exceptions;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.ProductInfoService;

namespace Telerik.CommonInstaller.Application.DataModel.ControlPanel
{
    public class ControlPanelProductVersion : ProductVersionBase
    {
        /// <summary>
        /// Source of the installed version, consulted only through GetLatestInstalledProduct, which
        /// subclasses can override.
        /// </summary>
        private readonly IProductVersionDetector productVersionDetector;

        protected ControlPanelProductVersion(string name, string description, string code, string productGroup, string imageFileName, LicenseType licenseType, string version, DateTime launchDate, IInstallInfo installInfo, IInstallStrategy installStrategy, bool isLicenseActive, string productColor, int order, ExternalReference[] externalReferences, IProductVersionDetector productVersionDetector)
            : base(name, description, code, productGroup, imageFileName, version, launchDate, licenseType, installInfo, installStrategy)
        {
            this.Order = order;
            this.Color = productColor;
            this.IsLicenseActive = isLicenseActive;
            this.productVersionDetector = productVersionDetector;
            this.ExternalReferences = CreateExternalResourcesDictionary(externalReferences);
            // Reads LicenseType after the base constructor has set it; an unknown license type
            // throws here, so such a product cannot be built.
            this.Category = GetProductCategory(this.LicenseType);
        }

        public ProductCategory Category { get; private set; }

        public string Color { get; private set; }

        public int Order { get; private set; }

        public Dictionary<string, string> ExternalReferences { get; private set; }

        public IList<ProductAction> Actions { get; private set; }

        public bool IsLicenseActive { get; private set; }

        public IInstalledProductVersion LatestInstalledProductVersion { get; protected set; }

        /// <summary>
        /// Unlike the protected constructor, this returns an object whose
        /// LatestInstalledProductVersion and Actions are already filled.
        /// </summary>
        public static ControlPanelProductVersion Create(string name, string description, string code, string productGroup, string imageFileName, LicenseType licenseType, string version, DateTime launchDate, IInstallInfo installInfo, IInstallStrategy installStrategy, bool isLicenseActive, string productColor, int order, ExternalReference[] externalReferences, IProductVersionDetector productVersionDetector)
        {
            var productNode = new ControlPanelProductVersion(name, description, code, productGroup, imageFileName, licenseType, version, launchDate, installInfo, installStrategy, isLicenseActive, productColor, order, externalReferences, productVersionDetector);
            productNode.RefreshState();
            return productNode;
        }

        /// <summary>
        /// Yields lazily in a fixed order. Buy comes first for a trial, and Renew for an inactive
        /// purchase; the two never both apply, since CheckHasExpired needs Purchase. Then, only
        /// without blocking issues, it yields either Install when nothing is installed, or Update,
        /// Repair, Modify and Uninstall for an installed version. Repair, Modify and Uninstall
        /// target the installed version rather than this one, and appear only when it is a
        /// ProductVersionBase; Modify also needs visible features.
        /// </summary>
        public virtual IEnumerable<ProductAction> GetProductActions()
        {
            if (this.LicenseType == LicenseType.Trial)
            {
                yield return new ProductBuyAction(this);
            }

            if (this.CheckHasExpired())
            {
                yield return new ProductRenewAction(this);
            }

            if (!this.HasInstallationBlockingIssues)
            {
                if (this.LatestInstalledProductVersion != null)
                {
                    if (this.CheckShouldOfferUpdate())
                    {
                        yield return new ProductUpdateAction(this);
                    }

                    if (this.LatestInstalledProductVersion is ProductVersionBase)
                    {
                        yield return new ProductRepairAction((ProductVersionBase)this.LatestInstalledProductVersion);
                        if (this.CheckHasVisibleFeatures((ProductVersionBase)this.LatestInstalledProductVersion))
                        {
                            yield return new ProductModifyAction((ProductVersionBase)this.LatestInstalledProductVersion);
                        }

                        yield return new ProductUninstallAction((ProductVersionBase)this.LatestInstalledProductVersion);
                    }
                }
                else
                {
                    yield return new ProductInstallAction(this);
                }
            }
        }

        public override void RefreshState()
        {
            base.RefreshState();
            // Must come before the next line, since every install-related branch of
            // GetProductActions reads LatestInstalledProductVersion.
            this.LatestInstalledProductVersion = this.GetLatestInstalledProduct();
            // ToArray snapshots the lazy sequence, so Actions does not change until the next
            // refresh.
            this.Actions = this.GetProductActions().ToArray();
        }

        /// <summary>
        /// A null array gives an empty dictionary. Titles become keys, so two references with the
        /// same Title make Add throw.
        /// </summary>
        private static Dictionary<string, string> CreateExternalResourcesDictionary(ExternalReference[] externalReferences)
        {
            Dictionary<string, string> resources = new Dictionary<string, string>();

            if (externalReferences == null)
            {
                return resources;
            }

            foreach (var referece in externalReferences)
            {
                resources.Add(referece.Title, referece.Url);
            }

            return resources;
        }

        /// <summary>
        /// True only for a purchased license that is no longer active; trial and free products
        /// never count as expired.
        /// </summary>
        public bool CheckHasExpired()
        {
            return this.LicenseType == LicenseType.Purchase && !this.IsLicenseActive;
        }

        /// <summary>
        /// An installed version with a known launch date and license is compared by date. For
        /// example, an installed trial launched on the same day as this purchase offering yields
        /// true, while an installed purchase from that day yields false. A trial offering is
        /// offered only over an installed trial. Otherwise an installed version with an installer
        /// relation qualifies for the four listed relations. Anything else, including no installed
        /// version, gives false.
        /// </summary>
        internal bool CheckShouldOfferUpdate()
        {
            var vsix = this.LatestInstalledProductVersion as IDeterminedProductVersion;

            if (vsix != null)
            {
                switch (this.LicenseType)
                {
                    case LicenseType.Trial:
                        return vsix.LaunchDate < this.LaunchDate && vsix.LicenseType == LicenseType.Trial;
                    case LicenseType.Free:
                        return vsix.LaunchDate < this.LaunchDate;
                    case LicenseType.Purchase:
                        return (vsix.LicenseType == LicenseType.Trial && (vsix.LaunchDate <= this.LaunchDate)) || vsix.LaunchDate < this.LaunchDate;
                    default:
                        // Reached only by a license type outside the three handled ones.
                        throw new InvalidOperationException();
                }
            }
            else
            {
                var msi = this.LatestInstalledProductVersion as IUndeterminedProductVersion;
                return msi != null
                    && (msi.Relation == RelatedInstallerDetector.InstallerRelation.ParallelPreviousVersion
                    || msi.Relation == RelatedInstallerDetector.InstallerRelation.PreviousVersion
                    || msi.Relation == RelatedInstallerDetector.InstallerRelation.ConflictingVersion
                    || msi.Relation == RelatedInstallerDetector.InstallerRelation.Identical);
            }
        }

        protected virtual IInstalledProductVersion GetLatestInstalledProduct()
        {
            return this.productVersionDetector.GetLatestInstalledProductVersion();
        }

        private ProductCategory GetProductCategory(LicenseType licenseType)
        {
            switch (licenseType)
            {
                case LicenseType.Purchase:
                    return ProductCategory.Purchase;
                case LicenseType.Trial:
                    return ProductCategory.Trial;
                case LicenseType.Free:
                    return ProductCategory.Free;
                default:
                    throw new ArgumentOutOfRangeException("Invalid license type.");
            }
        }
    }
}
