/*
 * Models one version of a product in the control panel and decides which install actions apply to
 * it. The constructor builds a detector from the version's install info and works out the blocking
 * issues at once. It combines the version's own issues with a check for a newer installed version.
 * RefreshState refreshes the ProductVersion and then recomputes those issues in the same order.
 * Actions is rebuilt on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;
using Telerik.CommonInstaller.Application.Helpers;
using RelatedInstallerDetector = Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector;

namespace Telerik.CommonInstaller.Application.DataModel
{
	public class ControlPanelSubItemModel
	{
		private readonly InstalledProductDetector installedProductVersionsDetector;
		private readonly ProductVersionDetector productVersionDetector;

		public ControlPanelSubItemModel(ProductVersion productVersion, InstalledProductDetector installedProductVersionsDetector, RelatedInstallerDetector.RelatedInstallationsDetector relatedInstallerDetector)
		{
			this.ProductVersion = productVersion;
			this.installedProductVersionsDetector = installedProductVersionsDetector;
			// Each sub-item owns its own detector, tied to this version's install info.
			this.productVersionDetector = new ProductVersionDetector(this.ProductVersion.InstallInfo, installedProductVersionsDetector, relatedInstallerDetector);
			// Runs the installed-version checks during construction, so the detectors must be
			// usable by now.
			this.SetBlockingIssues();
		}

		public string Name
		{
			get { return this.ProductVersion.Name; }
		}

		public virtual LicenseType LicenseType
		{
			get { return this.ProductVersion.LicenseType; }
		}

		/// <summary>
		/// True when the version has issues of its own or when a newer version is installed.
		/// </summary>
		public virtual bool HasInstallationBlockingIssues { get; private set; }

		public virtual DateTime LaunchDate
		{
			get { return this.ProductVersion.LaunchDate; }
		}

		public string Version
		{
			get
			{
				return this.ProductVersion.Version;
			}
		}

		public ProductInstallationState ProductInstallationState
		{
			get { return this.ProductVersion.ProductInstallationState; }
		}

		public string BlockingIssuesShortDescription
		{
			get
			{
				return this.ProductVersion.BlockingIssuesShortDescription;
			}
		}

		public IEnumerable<string> BlockingIssues { get; private set; }

		/// <summary>
		/// Not cached: each read runs GetActions again and queries the installed versions.
		/// </summary>
		public virtual IEnumerable<ProductInstallActionBase> Actions
		{
			get
			{
				return this.GetActions();
			}
		}

		public virtual ProductVersion ProductVersion { get; set; }

		/// <summary>
		/// The ProductVersion must refresh before the blocking issues are recomputed, because they
		/// read its state.
		/// </summary>
		public virtual void RefreshState()
		{
			this.ProductVersion.RefreshState();
			this.SetBlockingIssues();
		}

		private IEnumerable<ProductInstallActionBase> GetActions()
		{
			// When the trial-to-developer update applies, it is the only action offered.
			if (this.CheckShouldOfferTrialToDevUpdate())
			{
				yield return new ProductTrialToDevUpdateAction(this.ProductVersion);
				yield break;
			}

			if (ProductInstallationState == ProductInstallationState.NotInstalled)
			{
				yield return new ProductInstallAction(this.ProductVersion);
			}
			else
			{
				// Modify, then Repair, then Uninstall, for an installed version.
				if (ProductVersion.CheckHasVisibleFeatures(this.ProductVersion))
				{
					yield return new ProductModifyAction(this.ProductVersion);
				}

				if (this.ProductVersion.ShouldOfferRepair)
				{
					yield return new ProductRepairAction(this.ProductVersion);
				}

				yield return new ProductUninstallAction(this.ProductVersion);
			}
		}

		private bool CheckShouldOfferTrialToDevUpdate()
		{
			// Only a purchased version can replace a trial.
			if (this.LicenseType != LicenseType.Purchase)
			{
				return false;
			}

			// Matches an installed trial by its exact version string.
			var localTrialRadVersion = this.installedProductVersionsDetector.GetInstalledVersions().FirstOrDefault(v => v.Version == this.Version && v.LicenseType == LicenseType.Trial);
			return localTrialRadVersion != null;
		}

		private bool CheckNewerVersionInstalled()
		{
			// For versions that install side by side, any installed version whose relation to this
			// one is PreviousVersion counts as newer.
			if (this.ProductVersion.CanInstallParallelVersions)
			{
				return this.installedProductVersionsDetector.GetInstalledVersions().Any(v =>
						v.GetRelation(this.ProductVersion) == ProductVersionRelation.PreviousVersion);
			}

			var latestInstalledProduct = this.productVersionDetector.GetLatestInstalledProductVersion();
			// A determined installed ProductVersion counts as newer when this version's relation
			// to it is NewerVersion. An undetermined one counts when its relation says
			// NewerVersion.
			if (latestInstalledProduct is IDeterminedProductVersion && latestInstalledProduct is ProductVersion)
			{
				return this.ProductVersion.GetRelation(latestInstalledProduct as ProductVersion) == ProductVersionRelation.NewerVersion;
			}

			return latestInstalledProduct is IUndeterminedProductVersion && (latestInstalledProduct as IUndeterminedProductVersion).Relation == RelatedInstallerDetector.InstallerRelation.NewerVersion;
		}

		/// <summary>
		/// For example, a version with no own issues, no parallel installs and a newer version
		/// installed gets HasInstallationBlockingIssues true and the single issue "Newer version
		/// installed.".
		/// </summary>
		private void SetBlockingIssues()
		{
			var newerVersionInstalled = this.CheckNewerVersionInstalled();
			this.HasInstallationBlockingIssues = this.ProductVersion.HasInstallationBlockingIssues || newerVersionInstalled;

			var blockingIssues = new List<string>();

			if (this.ProductVersion.HasInstallationBlockingIssues)
			{
				blockingIssues.AddRange(this.ProductVersion.GetInstallationBlockingIssues());
			}

			if (newerVersionInstalled)
			{
				blockingIssues.Add(this.GetNewerVersionBlockingReason());
			}

			this.BlockingIssues = blockingIssues;
		}

		private string GetNewerVersionBlockingReason()
		{
			if (!this.ProductVersion.CanInstallParallelVersions)
			{
				return "Newer version installed.";
			}

			return "Newer version from the same major release installed.";
		}
	}
}
