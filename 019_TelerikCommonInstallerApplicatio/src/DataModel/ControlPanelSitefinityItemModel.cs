/*
 * Sitefinity variant of the control panel item model that puts a project manager start action
 * ahead of the base product actions. The public constructor passes a new QuickStartLinkHelper to
 * the internal one, which stores the credentials and then calls RefreshState. RefreshState
 * rebuilds the Actions array through the overridden GetProductActions.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.Application.ControlPanel.DataModel
{
    /// <summary>
    /// Represents the product for which the control panel will be constructed.
    /// </summary>
    public class ControlPanelSitefinityItemModel : ControlPanelItemModel
    {
        #region Fields

        private readonly string password;
        private readonly string email;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlPanelSitefinityItemModel"/> class.
        /// </summary>
        public ControlPanelSitefinityItemModel(ProductDetails details, ControlPanelSubItemModel latestVersion, IEnumerable<ControlPanelSubItemModel> allVersionsCollection, 
            bool isLicenseActive, 
            IProductVersionDetector productVersionDetector, 
            ProductFamily[] productFamilies, string password, string email)
            : this(details, latestVersion, allVersionsCollection, isLicenseActive, productVersionDetector, new QuickStartLinkHelper(), productFamilies, password, email)
        {

        }

        internal ControlPanelSitefinityItemModel(ProductDetails details, ControlPanelSubItemModel latestVersion, IEnumerable<ControlPanelSubItemModel> allVersionsCollection, 
            bool isLicenseActive, 
            IProductVersionDetector productVersionDetector, 
            QuickStartLinkHelper quickStartLinkHelper, 
            ProductFamily[] productFamilies, string password, string email)
            : base(details, latestVersion, allVersionsCollection, isLicenseActive, productVersionDetector, quickStartLinkHelper, productFamilies)
        {
            // The credentials must be assigned before RefreshState below, because RefreshState
            // enumerates GetProductActions, which reads them; with null fields the start action
            // would be left out.
            this.password = password;
            this.email = email;

            // The base constructor does not refresh, so this call fills
            // LatestInstalledProductVersion and Actions.
            this.RefreshState();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets all the appropriate for this product actions.
        /// </summary>
        public override IEnumerable<ProductAction> GetProductActions()
        {
            // An installed version that is not a ProductVersionBase, such as an undetermined one,
            // gives null and skips the start action.
            var installedProductVersion = this.LatestInstalledProductVersion as ProductVersionBase;
            // Both credentials must be non-empty; if either is null or empty, only the base
            // actions are returned.
            if (installedProductVersion != null && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(email))
            {
                var projectManager = new SitefinityProjectManager(password, email);
                yield return new SitefinityProjectManagerStartAction(installedProductVersion, projectManager);
            }

            // Base actions come after the start action, so when the start action is present it is
            // always the first entry in Actions.
            foreach (ProductAction action in base.GetProductActions())
                yield return action;
        }

        #endregion
    }
}
