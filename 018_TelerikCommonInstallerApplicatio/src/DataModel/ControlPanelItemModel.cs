/*
 * Decides which actions the control panel offers for one product, from its latest, stable and beta
 * version models and what is installed on the machine. Create builds the item and calls
 * RefreshState. RefreshState first refreshes every version model, then looks up the latest
 * installed version through the injected detector, and finally turns GetProductActions into a
 * fixed Actions array. GetProductActions works from that installed version, the license type and
 * the latest version's blocking flag. The flag comes from the sub-item refresh, so the refresh
 * order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.DataModel
{
	public class ControlPanelItemModel
	{
		/// <summary>
		/// Detector for installed versions. It is queried both when refreshing and on every read of
		/// MultipleVersionsInstalled.
		/// </summary>
		private readonly IProductVersionDetector productVersionDetector;
		private readonly QuickStartLinkHelper quickStartLinkHelper;

		/// <summary>
		/// Passes null for the stable and beta versions. Updates and installs then target
		/// LatestVersion, and CheckShouldOfferInstallBetaAction always returns false.
		/// </summary>
		protected ControlPanelItemModel(ProductDetails details, ControlPanelSubItemModel latestVersion, IEnumerable<ControlPanelSubItemModel> allVersionsCollection, bool isLicenseActive, IProductVersionDetector productVersionDetector, QuickStartLinkHelper quickStartLinkHelper, ProductFamily productFamily)
			: this(details, latestVersion, null, null, allVersionsCollection, isLicenseActive, productVersionDetector, quickStartLinkHelper, productFamily)
		{
		}

		/// <summary>
		/// Copies display data from the product details. The flyout properties stay null when the
		/// details carry no cross-promotional description.
		/// </summary>
		protected ControlPanelItemModel(ProductDetails details, ControlPanelSubItemModel latestVersion, ControlPanelSubItemModel latestStableVersion, ControlPanelSubItemModel latestBetaVersion, IEnumerable<ControlPanelSubItemModel> allVersionsCollection, bool isLicenseActive, IProductVersionDetector productVersionDetector, QuickStartLinkHelper quickStartLinkHelper, ProductFamily productFamily)
		{
			this.LatestVersion = latestVersion;
			this.LatestStableVersion = latestStableVersion;
			this.LatestBetaVersion = latestBetaVersion;
			this.AllVersionsCollection = allVersionsCollection;
			this.Name = details.Name;
			this.Description = details.Description;
			this.Group = details.ProductGroup;
			this.ImageFileName = details.ImageFileName;
			this.Code = details.ProductCode;
			this.Note = details.Note;
			this.NoteLink = details.NoteLink;
			this.ExternalReferences = details.ExternalReferences;
			this.IsNpmProduct = details.IsNPMProduct;
			this.NPMProductLink = details.NPMProductUrl;
			this.DisplayOrderCP = details.DisplayOrderCP;
			this.IsLicenseActive = isLicenseActive;
			this.productVersionDetector = productVersionDetector;
			this.quickStartLinkHelper = quickStartLinkHelper;
			this.ProductFamily = productFamily;

			if (details.CrossPromotionalDescription != null)
			{
				this.FlyoutTitle = details.CrossPromotionalDescription.Title;
				this.FlyoutText = details.CrossPromotionalDescription.Text;
				this.FlyoutLink = details.CrossPromotionalDescription.Link;
			}
		}

		public string Name { get; set; }

		public string Description { get; set; }

		public string Group { get; set; }

		/// <summary>
		/// Reads through LatestVersion, so the item's license is that of its latest version and
		/// LatestVersion must not be null.
		/// </summary>
		public virtual LicenseType LicenseType
		{
			get { return this.LatestVersion.LicenseType; }
		}

		public virtual ControlPanelSubItemModel LatestVersion { get; private set; }

		public virtual ControlPanelSubItemModel LatestStableVersion { get; private set; }

		public virtual ControlPanelSubItemModel LatestBetaVersion { get; private set; }

		public virtual IEnumerable<ControlPanelSubItemModel> AllVersionsCollection { get; private set; }

		public string Note { get; private set; }

		public Link NoteLink { get; private set; }

		public Link[] ExternalReferences { get; private set; }

		public virtual IList<ProductAction> Actions { get; private set; }

		public bool IsLicenseActive { get; private set; }

		/// <summary>
		/// Stays null until RefreshState has run at least once, and holds whatever the detector
		/// returned after that.
		/// </summary>
		public virtual IInstalledProductVersion LatestInstalledProductVersion { get; protected set; }

		public virtual ProductFamily ProductFamily { get; private set; }

		public Link FlyoutLink { get; private set; }

		public string FlyoutText { get; private set; }

		public string FlyoutTitle { get; private set; }

		public string ImageFileName { get; set; }

		public string Code { get; set; }

		public bool IsNpmProduct { get; private set; }

		public string NPMProductLink { get; private set; }

		public int DisplayOrderCP { get; private set; }

		/// <summary>
		/// Not cached: each read asks the detector again.
		/// </summary>
		public bool MultipleVersionsInstalled
		{
			get
			{
				return this.productVersionDetector.CheckMultipleVersionsInstalled();
			}
		}

		/// <summary>
		/// Runs RefreshState before returning, so Actions and LatestInstalledProductVersion are
		/// filled in when the caller gets the item.
		/// </summary>
		public static ControlPanelItemModel Create(ProductDetails details, ControlPanelSubItemModel latestVersion, ControlPanelSubItemModel latestStableVersion, ControlPanelSubItemModel latestBetaVersion, IEnumerable<ControlPanelSubItemModel> allVersions, bool isLicenseActive, IProductVersionDetector productVersionDetector, ProductFamily productFamily)
		{
			var product = new ControlPanelItemModel(details, latestVersion, latestStableVersion, latestBetaVersion, allVersions, isLicenseActive, productVersionDetector, new QuickStartLinkHelper(), productFamily);
			product.RefreshState();
			return product;
		}

		/// <summary>
		/// Lazy iterator; actions come out in a fixed order: quick-start link, buy, renew, then
		/// update, repair, modify and uninstall (or uninstall-all) and beta install, or else
		/// install. An action to uninstall all versions is added last when the latest version is
		/// blocked.
		/// </summary>
		public virtual IEnumerable<ProductAction> GetProductActions()
		{
			if (this.LatestInstalledProductVersion != null && this.LatestInstalledProductVersion is ProductVersion)
			{
				// A quick-start action is yielded only when the helper finds a link for the
				// installed version.
				var quickstartLink = this.quickStartLinkHelper.GetQuickStartLink((ProductVersion)this.LatestInstalledProductVersion);
				if (quickstartLink != null)
				{
					yield return new ProductQuickStartLinkAction((ProductVersion)LatestInstalledProductVersion, quickstartLink.LinkTitle, quickstartLink.LinkPath);
				}
			}

			// Offer Buy whenever the latest version is a trial, whatever is installed.
			if (this.LicenseType == Application.DataModel.LicenseType.Trial)
			{
				yield return new ProductBuyAction(this.LatestVersion.ProductVersion);
			}

			// Offer Renew for a purchased product whose license is no longer active.
			if (this.CheckHasExpired())
			{
				yield return new ProductRenewAction(this.LatestVersion.ProductVersion);
			}

			if (!this.LatestVersion.HasInstallationBlockingIssues)
			{
				if (this.LatestInstalledProductVersion != null)
				{
					if (this.CheckShouldOfferUpdate())
					{
						yield return this.CreateProductUpdateAction();
					}

					// An installed trial with a purchased latest version ends the list here, after
					// any update action. Modify, uninstall and beta are not offered, and the
					// trailing blocked check is not reached.
					if (this.LatestInstalledProductVersion is ProductVersion && ((ProductVersion)this.LatestInstalledProductVersion).LicenseType == Application.DataModel.LicenseType.Trial && this.LatestVersion.LicenseType == Application.DataModel.LicenseType.Purchase)
					{
						// skip Modify and Uninstall
						yield break;
					}

					// Per-version repair, modify and uninstall need a single installed
					// ProductVersion. With several versions installed, or an installed version
					// that is not a ProductVersion, only uninstall-all is offered.
					if (this.LatestInstalledProductVersion is ProductVersion && !this.productVersionDetector.CheckMultipleVersionsInstalled())
					{
						if (((ProductVersion)this.LatestInstalledProductVersion).ShouldOfferRepair)
						{
							yield return new ProductRepairAction((ProductVersion)this.LatestInstalledProductVersion);
						}

						// Modify appears only if the latest version has visible features for the
						// installed version.
						if (LatestVersion.ProductVersion.CheckHasVisibleFeatures((ProductVersion)this.LatestInstalledProductVersion))
						{
							yield return new ProductModifyAction((ProductVersion)this.LatestInstalledProductVersion);
						}

						yield return new ProductUninstallAction((ProductVersion)this.LatestInstalledProductVersion);
					}
					else
					{
						yield return new ProductUninstallAllAction(this.LatestVersion.ProductVersion);
					}

					if (this.CheckShouldOfferInstallBetaAction())
					{
						yield return new ProductInstallAction(this.LatestBetaVersion.ProductVersion);
					}
				}
				else
				{
					// Nothing installed: offer installing the stable version, or the latest
					// version when there is no stable one.
					yield return this.CreateProductInstallAction();
				}
			}

			// A blocked latest version whose installed counterpart is undetermined still gets an
			// uninstall-all action.
			if (this.LatestVersion.HasInstallationBlockingIssues && this.LatestInstalledProductVersion is IUndeterminedProductVersion)
			{
				yield return new ProductUninstallAllAction(this.LatestVersion.ProductVersion);
			}
		}

		/// <summary>
		/// Refreshes LatestVersion first, then every other version model. Only then does it
		/// recompute the installed version and the actions, because GetProductActions reads the
		/// refreshed blocking flags.
		/// </summary>
		public void RefreshState()
		{
			this.LatestVersion.RefreshState();

			// Except also drops duplicates, so each remaining model is refreshed once. ToArray
			// runs the query before any refresh happens.
			foreach (var versionModel in this.AllVersionsCollection.Except(new[] { this.LatestVersion }).ToArray())
			{
				versionModel.RefreshState();
			}

			this.LatestInstalledProductVersion = this.GetLatestInstalledProduct();
			// Materialized so the actions are not rebuilt on every read.
			this.Actions = this.GetProductActions().ToArray();
		}

		/// <summary>
		/// True only for a purchased product whose license is inactive. Trial and free items never
		/// count as expired.
		/// </summary>
		public bool CheckHasExpired()
		{
			return this.LicenseType == Application.DataModel.LicenseType.Purchase && !this.IsLicenseActive;
		}

		/// <summary>
		/// Compares the installed version with the stable version, or with LatestVersion when there
		/// is no stable one. Determined versions are compared by launch date according to the
		/// item's license type. Undetermined versions are compared by their relation. Anything else
		/// gives false.
		/// </summary>
		internal bool CheckShouldOfferUpdate()
		{
			var stableLatestVersion = this.LatestStableVersion != null ? this.LatestStableVersion : this.LatestVersion;
			var determinedInstalledVersion = this.LatestInstalledProductVersion as IDeterminedProductVersion;
			if (determinedInstalledVersion != null)
			{
				switch (this.LicenseType)
				{
					case Application.DataModel.LicenseType.Trial:
						// A trial item only offers an update from an older installed trial.
						return determinedInstalledVersion.LaunchDate < stableLatestVersion.LaunchDate && determinedInstalledVersion.LicenseType == Application.DataModel.LicenseType.Trial;

					case Application.DataModel.LicenseType.Free:
						return determinedInstalledVersion.LaunchDate < stableLatestVersion.LaunchDate;

					case Application.DataModel.LicenseType.Purchase:
						// A purchased item updates an installed trial of the same or an earlier
						// launch date, or any version launched earlier. For example, a trial
						// installed with the same launch date as the stable version gives true.
						return (determinedInstalledVersion.LaunchDate <= stableLatestVersion.LaunchDate && determinedInstalledVersion.LicenseType == Application.DataModel.LicenseType.Trial)
							   || (determinedInstalledVersion.LaunchDate < stableLatestVersion.LaunchDate);

					default:
						// License types other than Trial, Free and Purchase throw.
						throw new InvalidOperationException();
				}
			}

			// Reached when nothing determined is installed. A null installed version gives false.
			var undeterminedInstalledVersion = this.LatestInstalledProductVersion as IUndeterminedProductVersion;
			return undeterminedInstalledVersion != null &&
				   (undeterminedInstalledVersion.Relation == Helpers.RelatedInstallerDetector.InstallerRelation.ParallelPreviousVersion ||
					undeterminedInstalledVersion.Relation == Helpers.RelatedInstallerDetector.InstallerRelation.PreviousVersion ||
					undeterminedInstalledVersion.Relation == Helpers.RelatedInstallerDetector.InstallerRelation.ConflictingVersion ||
					undeterminedInstalledVersion.Relation == Helpers.RelatedInstallerDetector.InstallerRelation.Identical);
		}

		/// <summary>
		/// Overridable lookup of the installed version used by RefreshState.
		/// </summary>
		protected virtual IInstalledProductVersion GetLatestInstalledProduct()
		{
			return this.productVersionDetector.GetLatestInstalledProductVersion();
		}

		/// <summary>
		/// Prefers the stable version as the update target and falls back to LatestVersion.
		/// </summary>
		private ProductAction CreateProductUpdateAction()
		{
			if (this.LatestStableVersion == null)
			{
				return new ProductUpdateAction(this.LatestVersion.ProductVersion);
			}

			return new ProductUpdateAction(this.LatestStableVersion.ProductVersion);
		}

		private ProductAction CreateProductInstallAction()
		{
			if (this.LatestStableVersion == null)
			{
				return new ProductInstallAction(this.LatestVersion.ProductVersion);
			}

			return new ProductInstallAction(this.LatestStableVersion.ProductVersion);
		}

		/// <summary>
		/// Beta install is offered only when both beta and stable exist, the beta ProductVersion is
		/// not the installed one (by !=), and the beta launched after the stable version.
		/// </summary>
		private bool CheckShouldOfferInstallBetaAction()
		{
			if (this.LatestBetaVersion != null && this.LatestStableVersion != null && this.LatestBetaVersion.ProductVersion != this.LatestInstalledProductVersion && this.LatestBetaVersion.LaunchDate > this.LatestStableVersion.LaunchDate)
			{
				return true;
			}

			return false;
		}
	}
}
