using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;
using Telerik.CommonInstaller.Application.Helpers;


namespace Telerik.CommonInstaller.Application.ControlPanel.DataModel
{
    /// <summary>
    /// Represents the product for which the control panel will be constructed.
    /// </summary>
    public class ControlPanelItemModel
    {
        #region Fields

        /// <summary>
        /// Shared with the MultipleVersionsInstalled property and GetLatestInstalledProduct, so
        /// both read the same installed-version state.
        /// </summary>
        private readonly IProductVersionDetector productVersionDetector;
        private readonly QuickStartLinkHelper quickStartLinkHelper;

        #endregion

        #region Constructors

        /// <summary>
        /// Protected so that instances come from Create, which also runs RefreshState; a subclass
        /// that uses this constructor must call RefreshState itself or Actions and
        /// LatestInstalledProductVersion stay null.
        /// </summary>
        protected ControlPanelItemModel(ProductDetails details, ControlPanelSubItemModel latestVersion, IEnumerable<ControlPanelSubItemModel> allVersionsCollection, bool isLicenseActive, IProductVersionDetector productVersionDetector, QuickStartLinkHelper quickStartLinkHelper, ProductFamily[] productFamilies)
        {
            this.LatestVersion = latestVersion;
            this.AllVersionsCollection = allVersionsCollection;
            this.Name = details.Name;
            this.Description = details.Description;
            this.Group = details.ProductGroup;
            this.ImageFileName = details.ProductImage;
            this.Code = details.ProductCode;
            this.Note = details.Note;
            this.NoteLink = details.NoteLink;
            this.Order = details.Order;
            this.Color = details.ProductColor;
            this.ExternalReferences = details.ExternalReferences;
            this.IsLicenseActive = isLicenseActive;
            this.productVersionDetector = productVersionDetector;
            this.quickStartLinkHelper = quickStartLinkHelper;

            this.ProductFamilies = productFamilies;

            // Without a cross-promotional description the three Flyout properties stay null.
            if (details.CrossPromotionalDescription != null)
            {
                this.FlyoutTitle = details.CrossPromotionalDescription.Title;
                this.FlyoutText = details.CrossPromotionalDescription.Text;
                this.FlyoutLink = details.CrossPromotionalDescription.Link;
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the description of the product.
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the product group that product belongs to.
        /// </summary>
        public string Group
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the license type of the product version.
        /// </summary>
        public virtual LicenseType LicenseType
        {
            get
            {
                // Depends on LatestVersion being non-null; CheckHasExpired, CheckShouldOfferUpdate
                // and GetProductActions all read the license type through here.
                return this.LatestVersion.LicenseType;
            }
        }

        /// <summary>
        /// Gets the lastest version of the product.
        /// </summary>
        public virtual ControlPanelSubItemModel LatestVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// All the versions, including the latest, for the product. 
        /// This collection aggregates all versions, not only the one contained in  
        /// web service.
        /// This is needed so we can offer installation options depending on the 
        /// currently installed version of the product.
        /// </summary>
        public virtual IEnumerable<ControlPanelSubItemModel> AllVersionsCollection
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the public note for this product model.
        /// </summary>
        public string Note
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a web link that contains a more elaborate explanation for this product model.
        /// </summary>
        public Link NoteLink
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the color for the box that holds the product model item
        /// </summary>
        public string Color
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the order in which the product model items get listed.
        /// </summary>
        public int Order
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the list of external references for this group
        /// </summary>
        public Link[] ExternalReferences
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets appropriate to this product's state product actions.
        /// </summary>
        public virtual IList<ProductAction> Actions
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets whether the license is active.
        /// </summary>
        public bool IsLicenseActive
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the detected, based on all versions collection, product version, to be considered as the default one for this model.
        /// </summary>
        public virtual IInstalledProductVersion LatestInstalledProductVersion
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the product families of which this product is part of.
        /// </summary>
        public virtual IList<ProductFamily> ProductFamilies
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a link with more information about the item, which shows on top of the details section.
        /// </summary>
        public Link FlyoutLink
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the cross promotional text that will be shown on top of the details section.
        /// </summary>
        public string FlyoutText
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the cross promotional title that will be shown on top of the details section.
        /// </summary>
        public string FlyoutTitle
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the file name of the image file (located in the products category) for this product model.
        /// </summary>
        public string ImageFileName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the unique code/identifier of this product model.
        /// </summary>
        public string Code
        {
            get;
            set;
        }

        /// <summary>
        /// Gets whether there are more versions of this product installed.
        /// </summary>
        public bool MultipleVersionsInstalled
        {
            get
            {
                // Queries the detector on every read, so the value can change between reads
                // without RefreshState being called.
                return this.productVersionDetector.CheckMultipleVersionsInstalled();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes <see cref="ControlPanelItemModel"/> class instance.
        /// </summary>
        public static ControlPanelItemModel Create(ProductDetails details, ControlPanelSubItemModel latestVersion, IEnumerable<ControlPanelSubItemModel> allVersions, bool isLicenseActive, IProductVersionDetector productVersionDetector, ProductFamily[] productFamilies)
        {
            var model = new ControlPanelItemModel(details, latestVersion, allVersions, isLicenseActive, productVersionDetector, new QuickStartLinkHelper(), productFamilies);
            // Must run before the model is returned, because Actions and
            // LatestInstalledProductVersion are only filled in here.
            model.RefreshState();

            return model;
        }

        /// <summary>
        /// Gets all the appropriate for this product actions.
        /// </summary>
        public virtual IEnumerable<ProductAction> GetProductActions()
        {
            // The quick start link is offered only for a concrete ProductVersionBase; an
            // undetermined installed version gets no link.
            var installedProductVersion = this.LatestInstalledProductVersion as ProductVersionBase;
            if (installedProductVersion != null)
            {
                QuickStartLinkHelper.QuickStartLink link = this.quickStartLinkHelper.GetQuickStartLink(installedProductVersion);
                if (link != null)
                {
                    yield return new ProductQuickStartLinkAction(installedProductVersion, link.LinkTitle, link.LinkPath);
                }
            }

            // Buy and Renew are offered even when the latest version has blocking issues, because
            // they come before the blocking check.
            if (this.LicenseType == LicenseType.Trial)
            {
                yield return new ProductBuyAction(this.LatestVersion.ProductVersion);
            }

            // True only for a Paid latest version without an active license, so Buy and Renew are
            // never offered together.
            if (this.CheckHasExpired())
            {
                yield return new ProductRenewAction(this.LatestVersion.ProductVersion);
            }

            //if there's a blocking issue with this version, we do not want to bother with other types of actions, except for Uninstall type of installed product already present on the system
            if (!this.LatestVersion.HasInstallationBlockingIssues)
            {
                // No installed version means the only action offered is Install of the latest
                // version.
                if (this.LatestInstalledProductVersion != null)
                {
                    if (this.CheckShouldOfferUpdate())
                    {
                        yield return new ProductUpdateAction(this.LatestVersion.ProductVersion);
                    }

                    // The cast happens only after the type check, so an installed version that is
                    // not ProductVersionBase simply counts as not trial.
                    bool isLatestInstalledProductVersionTrial = this.LatestInstalledProductVersion is ProductVersionBase && ((ProductVersionBase)this.LatestInstalledProductVersion).LicenseType == LicenseType.Trial;
                    // An installed trial with a paid latest version ends the list after any Update
                    // action, so Repair, Modify and Uninstall are not offered.
                    if (isLatestInstalledProductVersionTrial && this.LatestVersion.LicenseType == LicenseType.Paid)
                    {
                        yield break;
                    }

                    // Per-version Repair, Modify and Uninstall need exactly one concrete installed
                    // version; with several installs, or an undetermined one, only Uninstall All
                    // is offered.
                    if (this.LatestInstalledProductVersion is ProductVersionBase && !this.productVersionDetector.CheckMultipleVersionsInstalled())
                    {
                        if (((ProductVersionBase)this.LatestInstalledProductVersion).ShouldOfferRepair)
                        {
                            yield return new ProductRepairAction((ProductVersionBase)this.LatestInstalledProductVersion);
                        }

                        // The visible-features check is run on the latest catalog version against
                        // the installed one, so Modify depends on what both versions expose.
                        if (this.LatestVersion.ProductVersion.CheckHasVisibleFeatures((ProductVersionBase)this.LatestInstalledProductVersion))
                        {
                            yield return new ProductModifyAction((ProductVersionBase)this.LatestInstalledProductVersion);
                        }

                        yield return new ProductUninstallAction((ProductVersionBase)this.LatestInstalledProductVersion);
                    }
                    else
                    {
                        yield return new ProductUninstallAllAction(this.LatestVersion.ProductVersion);
                    }
                }
                else
                {
                    yield return new ProductInstallAction(this.LatestVersion.ProductVersion);
                }
            }

            // A blocked latest version still gets Uninstall All when the installed product could
            // not be determined, so it can still be removed.
            bool isLatestInstalledProductUndetermined = this.LatestInstalledProductVersion is IUndeterminedProductVersion;
            if (this.LatestVersion.HasInstallationBlockingIssues && isLatestInstalledProductUndetermined)
            {
                yield return new ProductUninstallAllAction(this.LatestVersion.ProductVersion);
            }
        }

        /// <summary>
        /// Refreshes the state of this control panel model. Should be called before rendering.
        /// </summary>
        public void RefreshState()
        {
            // Sub items are refreshed first because GetLatestInstalledProduct and
            // GetProductActions read their blocking state.
            this.LatestVersion.RefreshState();

            // Except removes LatestVersion so it is not refreshed twice; ToArray takes the list
            // before any refresh runs.
            foreach (var version in this.AllVersionsCollection.Except(new[] { this.LatestVersion }).ToArray())
            {
                version.RefreshState();
            }

            this.LatestInstalledProductVersion = this.GetLatestInstalledProduct();
            // ToArray evaluates the iterator once, so Actions is a fixed snapshot until the next
            // RefreshState.
            this.Actions = this.GetProductActions().ToArray();
        }

        /// <summary>
        /// Determines whether this license has expired.
        /// </summary>
        public bool CheckHasExpired()
        {
            return this.LicenseType == LicenseType.Paid && !this.IsLicenseActive;
        }

        /// <summary>
        /// Launch dates are compared only for determined installs; an undetermined install is
        /// judged by how the related installer was found.
        /// </summary>
        internal bool CheckShouldOfferUpdate()
        {
            var installedProductVersion = this.LatestInstalledProductVersion as IDeterminedProductVersion;
            if (installedProductVersion != null)
            {
                switch (this.LicenseType)
                {
                    case LicenseType.Trial:
                        // A trial latest version updates only an older trial install, never a paid
                        // one.
                        return installedProductVersion.LaunchDate < this.LatestVersion.LaunchDate && installedProductVersion.LicenseType == LicenseType.Trial;
                    case LicenseType.Free:
                        return installedProductVersion.LaunchDate < this.LatestVersion.LaunchDate;
                    case LicenseType.Paid:
                        // A trial install of a paid product updates even at the same launch date,
                        // for example trial and paid both from the same release; any older install
                        // also updates.
                        return (installedProductVersion.LicenseType == LicenseType.Trial && installedProductVersion.LaunchDate <= this.LatestVersion.LaunchDate) || installedProductVersion.LaunchDate < this.LatestVersion.LaunchDate;
                    default:
                        // A LicenseType value not handled here makes action building throw instead
                        // of quietly offering no update.
                        throw new System.InvalidOperationException();
                }
            }

            var installedProductUndeterminedVersion = this.LatestInstalledProductVersion as IUndeterminedProductVersion;
            if (installedProductUndeterminedVersion != null)
            {
                // Any evidence of a related installer (a standard or per-user registry key, a URL
                // or a date) counts as an older install that can be updated.
                return installedProductUndeterminedVersion.Relation == RelatedInstallerDetector.InstallerRelation.StandardRelatedInstallerRegistryKeyExists
                    || installedProductUndeterminedVersion.Relation == RelatedInstallerDetector.InstallerRelation.UserBasedRelatedInstallerRegistryKeyExists
                    || installedProductUndeterminedVersion.Relation == RelatedInstallerDetector.InstallerRelation.RelatedInstallerUrlExists
                    || installedProductUndeterminedVersion.Relation == RelatedInstallerDetector.InstallerRelation.RelatedInstallerDateExists;
            }

            return false;
        }

        /// <summary>
        /// Determines which product is currently installed. This should take the most logical decision
        /// to mark as installed, for example when there are more than one version installed, 
        /// it should make the product of the same version that is defined in our web-service the default one, 
        /// so it would offer updates, modifications, etc.
        /// </summary>
        protected virtual IInstalledProductVersion GetLatestInstalledProduct()
        {
            // Virtual so subclasses can choose which installed version counts as the default when
            // several are present.
            return this.productVersionDetector.GetLatestInstalledProductVersion();
        }

        #endregion
    }
}
