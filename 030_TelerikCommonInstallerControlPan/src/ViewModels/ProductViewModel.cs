/*
 * Turns one control-panel product model into bindable screen state: the version, status and
 * license text with their colours, the update and flyout text, and the version rows the product
 * can show. The constructor copies the display fields and then calls Initialize, which builds all
 * of this from the model. Initialize wraps the model's actions and its versions in view models and
 * subscribes to every action's IsSelected changes, so that any change of selection raises
 * StateChanged. Callers then read GetProductSelections to turn the current choices into
 * ProductSelection records. Enable, Disable and ResolveIdenticalInstallerDependencies switch
 * install actions on or off, and ReInitialize rebuilds everything after refreshing the model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;
using Telerik.CommonInstaller.Application.Dependencies;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.ControlPanel.Actions;
using Telerik.CommonInstaller.DataAccess.Events;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
	public partial class ProductViewModel : ViewModelBase, IDependent<ProductViewModel>
	{
		#region Fields

		/// <summary>
		/// Set in Initialize to whether the model has a latest installed version; the
		/// blocking-issue check, the actions retriever and the beta offer all read it afterwards.
		/// </summary>
		private bool isInstalled;
		/// <summary>
		/// Computed in InitializeVisibleVersions; true only for an installed product that has a
		/// beta install action offered.
		/// </summary>
		private bool hasInstallBetaAction;
		private bool hasBlockingIssues;
		private string blockingIssuesShortDescription;
		private IList<ProductActionViewModel> actions;
		private ObservableCollection<ProductVersionViewModel> visibleVersionsCollection;
		/// <summary>
		/// Assigned only when the latest version has installation blocking issues; otherwise it
		/// keeps its previous value.
		/// </summary>
		private IEnumerable<string> blockingConditions;
		private bool allVersionsViewActive;
		private bool multipleVersionsInstalled;

		#endregion

		#region Events

		/// <summary>
		/// Raised with empty arguments whenever a subscribed action's IsSelected changes, and also
		/// at the end of CancelAllActions and ReInitialize.
		/// </summary>
		public event EventHandler StateChanged;

		#endregion

		#region Commands

		public ICommand OpenLinkCommand { get; private set; }
		public ICommand ToggleAllVersionsViewCommand { get; private set; }

		#endregion

		#region Properties

		/// <summary>
		/// Holds the advanced-view actions produced by AdvancedViewActionsRetriever; the setter
		/// raises a change notice only when the list reference changes.
		/// </summary>
		public IList<ProductActionViewModel> Actions
		{
			get { return this.actions; }
			set
			{
				if (this.actions != value)
				{
					this.actions = value;
					this.RaisePropertyChanged("Actions");
				}
			}
		}

		public IList<ProductActionViewModel> DefaultActions
		{
			// Returns Actions plus RemoveAction when there is a remove action. Union drops
			// duplicates by default equality, so a remove action that is already in Actions
			// appears once. A new array is built on every read.
			get { return this.HasRemoveAction ? this.Actions.Union<ProductActionViewModel>(new ProductActionViewModel[] { this.RemoveAction }).ToArray() : this.Actions; }
		}

		public IList<ProductActionViewModel> AllVersionsActions
		{
			// Flattens the actions of every version, including versions hidden from the visible
			// list, into a new array on each read.
			get { return this.AllVersionsCollection.SelectMany(v => v.Actions).ToArray(); }
		}

		/// <summary>
		/// Replaced with fresh ProductVersionViewModel wrappers on every Initialize, so references
		/// held from an earlier run become stale.
		/// </summary>
		public ObservableCollection<ProductVersionViewModel> AllVersionsCollection { get; private set; }

		/// <summary>
		/// The subset of AllVersionsCollection that GetVisibleVersion selects; it is reassigned by
		/// InitializeVisibleVersions.
		/// </summary>
		public ObservableCollection<ProductVersionViewModel> VisibleVersionsCollection
		{
			get { return this.visibleVersionsCollection; }
			private set
			{
				if (this.visibleVersionsCollection != value)
				{
					this.visibleVersionsCollection = value;
					this.RaisePropertyChanged("VisibleVersionsCollection");
				}
			}
		}

		public string ProductCode
		{
			get { return this.Product.Code; }
		}

		public ControlPanelItemModel Product { get; private set; }

		public string Description { get; private set; }

		public string Title { get; set; }

		public string Note { get; set; }
		public bool HasNote { get { return !string.IsNullOrEmpty(this.Note); } }

		public Link NoteLink { get; set; }
		public bool HasNoteLink { get { return this.NoteLink != null; } }

		public string FlyoutTitle { get; private set; }

		public string FlyoutText { get; private set; }

		public Link FlyoutLink { get; private set; }
		/// <summary>
		/// A link on its own does not make a flyout; either the title or the text must be
		/// non-empty.
		/// </summary>
		public bool HasFlyout { get { return !string.IsNullOrEmpty(this.FlyoutTitle) || !string.IsNullOrEmpty(this.FlyoutText); } }

		public string Group { get; private set; }

		public string ImageFilePath { get; private set; }

		public Link[] ExternalResources { get; private set; }

		public string ProductVersionInfo { get; private set; }

		public string Status { get; private set; }

		public string License { get; private set; }

		public string LicenseColor { get; private set; }

		public bool IsDeterminedVersionInstalled { get; private set; }

		/// <summary>
		/// Set from whether the model offers an uninstall or uninstall-all action; RemoveAction is
		/// assigned only when this is true.
		/// </summary>
		public bool HasRemoveAction { get; private set; }

		public ProductActionViewModel RemoveAction { get; private set; }

		public bool HasInstallBetaAction
		{
			get { return this.hasInstallBetaAction; }
			private set
			{
				if (this.hasInstallBetaAction != value)
				{
					this.hasInstallBetaAction = value;
					this.RaisePropertyChanged("HasInstallBetaAction");
				}
			}
		}

		/// <summary>
		/// The install action of the first visible beta version, found in
		/// InitializeVisibleVersions; it is cleared when no beta is found.
		/// </summary>
		public ProductActionViewModel InstallBetaAction { get; private set; }

		public string ProductVersionInfoColor { get; private set; }

		public bool HasUpdateAction { get; private set; }

		public string UpdateInfo { get; private set; }

		public virtual bool IsInstalled
		{
			get { return this.isInstalled; }
			set
			{
				if (this.isInstalled != value)
				{
					this.isInstalled = value;
					this.RaisePropertyChanged("IsInstalled");
				}
			}
		}

		public bool HasBlockingIssues
		{
			get { return this.hasBlockingIssues; }
			set
			{
				if (this.hasBlockingIssues != value)
				{
					this.hasBlockingIssues = value;
					this.RaisePropertyChanged("HasBlockingIssues");
				}
			}
		}

		public string BlockingIssuesShortDescription
		{
			get { return this.blockingIssuesShortDescription; }
			set
			{
				if (this.blockingIssuesShortDescription != value)
				{
					this.blockingIssuesShortDescription = value;
					this.RaisePropertyChanged("BlockingIssuesShortDescription");
				}
			}
		}

		public IEnumerable<string> BlockingConditions
		{
			get { return this.blockingConditions; }
			set
			{
				if (this.blockingConditions != value)
				{
					this.blockingConditions = value;
					this.RaisePropertyChanged("BlockingConditions");
				}
			}
		}

		/// <summary>
		/// True only when the product has no blocking issues, is not installed, and
		/// GetPendingActions yields at least one InstallAction or UpdateAction.
		/// </summary>
		public bool ShouldInstall
		{
			get
			{
				return this.HasBlockingIssues == false
						&& this.IsInstalled == false
						&& this.GetPendingActions().Where(p => p is InstallAction || p is UpdateAction).Count() > 0;
			}
		}

		public bool MultipleVersionsInstalled
		{
			get { return this.multipleVersionsInstalled; }
			set
			{
				if (this.multipleVersionsInstalled != value)
				{
					this.multipleVersionsInstalled = value;
					this.RaisePropertyChanged("MultipleVersionsInstalled");
				}
			}
		}

		public virtual bool AllVersionsViewActive
		{
			get { return this.allVersionsViewActive; }
			set
			{
				if (this.allVersionsViewActive != value)
				{
					this.allVersionsViewActive = value;
					this.RaisePropertyChanged("AllVersionsViewActive");
				}
			}
		}

		/// <summary>
		/// Mirrors IsInstalled and raises no change notice of its own.
		/// </summary>
		public bool IsActive
		{
			get { return this.IsInstalled; }
		}

		/// <summary>
		/// Follows the first ProductInstallAction in Actions; gives false when Actions has none.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				ProductActionViewModel installAction = this.GetInstallActionViewModelOrDefault();
				return installAction == null ? false : installAction.IsEnabled;
			}
		}

		#endregion

		/// <summary>
		/// The model is copied into the display fields before Initialize runs, because Initialize
		/// reads Product.
		/// </summary>
		public ProductViewModel(ControlPanelItemModel model)
		{
			this.Title = model.Name;
			this.Note = model.Note;
			this.NoteLink = model.NoteLink;
			this.FlyoutTitle = model.FlyoutTitle;
			this.FlyoutText = model.FlyoutText;
			this.FlyoutLink = model.FlyoutLink;
			this.Description = model.Description;
			this.Group = model.Group;
			this.ImageFilePath = string.Format("pack://siteoforigin:,,,/Resources/ProductImages/{0}", model.ImageFileName);
			this.ExternalResources = model.ExternalReferences;
			this.Product = model;

			this.OpenLinkCommand = new DelegateCommand(this.OpenLink);
			this.ToggleAllVersionsViewCommand = new DelegateCommand(this.ToggleAllVersionsView);

			this.Initialize();
		}

		#region Methods

		/// <summary>
		/// Set SelectedAction to default value.
		/// </summary>
		public void CancelAllActions()
		{
			// Gathers every action this view model can show: Actions, RemoveAction and the actions
			// of all versions.
			List<ProductActionViewModel> actionsViewModels = new List<ProductActionViewModel>();
			actionsViewModels.AddRange(this.Actions);

			if (this.RemoveAction != null)
			{
				actionsViewModels.Add(this.RemoveAction);
			}

			var visibleActions = this.AllVersionsCollection
				.SelectMany(v => v.Actions)
				.ToArray();

			actionsViewModels.AddRange(visibleActions);

			// Distinct stops one view model that sits in several lists from being handled twice.
			// Each cleared IsSelected raises StateChanged through ActionPropertyChanged.
			foreach (var a in actionsViewModels.Distinct().Where(a => a.IsSelected == true))
			{
				a.IsSelected = false;
			}

			// Guarantees one StateChanged even when no action was selected.
			this.RaiseStateChanged();
		}

		public void ReInitialize()
		{
			// The model must be refreshed first, because Initialize rebuilds every derived value
			// from it.
			this.Product.RefreshState();

			this.Initialize();

			this.RaiseStateChanged();
		}

		public void ReInitializeVisibleVersions()
		{
			// GetVisibleVersion throws while AllVersionsCollection is null, so nothing happens
			// before Initialize has run.
			if (this.AllVersionsCollection != null)
			{
				this.InitializeVisibleVersions();
			}
		}

		/// <summary>
		/// Returns true only when the other product is installed, this product has an install
		/// action, the other product has a ProductInstallActionBase action, and this product's
		/// version is blocked by that product per CheckIsProductVersionBlocking.
		/// </summary>
		public bool DependOn(ProductViewModel item)
		{
			if (item.IsInstalled)
			{
				var installActionVm = this.GetInstallActionViewModelOrDefault();
				if (installActionVm != null)
				{
					var installedActionVm = item.Actions.FirstOrDefault(a => a.Action is ProductInstallActionBase);
					if (installedActionVm != null)
					{
						return installActionVm.Action.Product.CheckIsProductVersionBlocking(installedActionVm.Action.Product);
					}
				}
			}

			return false;
		}

		public void Enable()
		{
			this.SetEnabledState(true);
		}

		public void Disable()
		{
			this.SetEnabledState(false);
		}

		public IEnumerable<ProductSelection> GetProductSelections()
		{
			var productSelections = new List<ProductSelection>();

			// Triggered when product has blocking issues, user is not allowed to install product until product conditions are not satisfied.
			if (this.HasBlockingIssues == true)
			{
				// A blocked product yields exactly one selection: its latest version with
				// ProductStatusAction.Nothing.
				var productVersion = this.Product.LatestVersion.ProductVersion;
				var productSelection = ProductSelectionFactory.CreateForControlPanel(productVersion.Id, productVersion.Code, productVersion.ReleaseId, ProductStatusAction.Nothing);

				productSelections.Add(productSelection);
			}
			else if (this.CheckIsUninstallAllActionSelected())
			{
				// Uninstall-all produces an uninstall selection for every installed version,
				// hidden ones included; if none is installed, the list is empty.
				var allVisibleVersions = this.AllVersionsCollection.Where(pv => pv.IsInstalled == true);
				if (allVisibleVersions.Any())
				{
					var selections = allVisibleVersions.Select(pv => pv.GetUninstallProductSelection());
					productSelections.AddRange(selections);
				}
			}
			else
			{
				// Otherwise every version reports its own selection, and the implicit "NotInstall"
				// and "UnableToInstall" ones are dropped. The query runs lazily when AddRange
				// enumerates it.
				var selections = this.AllVersionsCollection.Select(pv => pv.GetProductSelection()).Where(pvs => this.IsProductSelectionImplicit(pvs) == false);
				productSelections.AddRange(selections);
			}

			return productSelections;
		}

		internal void ResolveIdenticalInstallerDependencies()
		{
			bool isIdenticalInstalled = this.Product.LatestVersion.ProductVersion.IsIdenticalInstalled;
			// Install actions stay enabled unless three things hold: an identical installer is
			// present, the latest version has no blocking issues, and no version of this product
			// is installed. When all three hold, they are disabled.
			bool enableRemaining =
				isIdenticalInstalled == false ||    // Will not use DLM to install product, don't take into the account installerIdentical isntalled)
				this.Product.LatestVersion.HasInstallationBlockingIssues == true || // Installation will be blocked by product conditions
				this.Product.LatestInstalledProductVersion != null; // Product of same version currently installed (will need to uninstall first or maintain)

			this.SetEnabledState(enableRemaining);
		}

		#endregion

		private void SetEnabledState(bool isEnabled)
		{
			// Covers ProductInstallAction view models in both Actions and every version's actions.
			var actions = this.GetInstallActionViewModels();
			if (actions == null || actions.Count() == 0)
			{
				return;
			}

			foreach (var actionVm in actions)
			{
				actionVm.IsEnabled = isEnabled;
			}
		}

		private void Initialize()
		{
			// Must come first, because HasBlockingIssues, the actions retriever and
			// InitializeVisibleVersions depend on it.
			this.IsInstalled = this.Product.LatestInstalledProductVersion != null;

			// Blocking issues count only while nothing is installed. An installed product with
			// blocked latest-version conditions therefore still gets its normal actions.
			this.HasBlockingIssues = this.Product.LatestVersion.HasInstallationBlockingIssues && this.IsInstalled == false;
			this.BlockingIssuesShortDescription = this.Product.LatestVersion.BlockingIssuesShortDescription;

			this.IsDeterminedVersionInstalled = this.Product.LatestInstalledProductVersion is IDeterminedProductVersion;

			this.ProductVersionInfo = this.GetInstalledProductInfo(this.Product);
			this.ProductVersionInfoColor = this.GetVersionColor(this.Product);

			this.Status = this.GetProductVersionStatus(this.Product);

			this.License = this.GetLicense(this.Product.LicenseType);
			this.LicenseColor = this.GetLicenseColor(this.Product.LicenseType);

			this.MultipleVersionsInstalled = this.Product.MultipleVersionsInstalled;

			if (this.Product.LatestVersion.HasInstallationBlockingIssues)
			{
				this.BlockingConditions = this.Product.LatestVersion.BlockingIssues;
			}

			AdvancedViewActionsRetriever actionsRetriever = new AdvancedViewActionsRetriever(this.Product.Actions, this.IsInstalled);

			this.Actions = actionsRetriever.GetActions();
			this.HasRemoveAction = this.Product.Actions.Any(a => a is ProductUninstallAction || a is ProductUninstallAllAction);
			if (this.HasRemoveAction)
			{
				// Wraps the first uninstall or uninstall-all action. Only uninstall-all takes part
				// in GetProductSelections' remove-everything branch.
				this.RemoveAction = new ProductActionViewModel(this.Product.Actions.First(a => a is ProductUninstallAction || a is ProductUninstallAllAction), false);
			}

			this.HasUpdateAction = this.Product.Actions.Any(a => a is ProductUpdateAction);
			if (this.HasUpdateAction)
			{
				this.UpdateInfo = this.GetUpdateInfo(this.Product);
			}

			// Has to be built before InitializeVisibleVersions, which throws if this collection is
			// missing.
			this.AllVersionsCollection = new ObservableCollection<ProductVersionViewModel>(this.Product.AllVersionsCollection.Select(v => new ProductVersionViewModel(v)));
			this.InitializeVisibleVersions();

			// Dependencies are resolved between the default actions and the actions of the visible
			// versions only, before any handler is attached.
			var dependenciesResolver = new ProductActionsVersionDependenciesResolver(this.DefaultActions, this.VisibleVersionsCollection.SelectMany(v => v.Actions));

			dependenciesResolver.HandleProductActionDependencies();

			// Union ensures one subscription per distinct action view model, so a single
			// IsSelected change raises StateChanged once.
			foreach (var action in this.DefaultActions.Union<ProductActionViewModel>(this.AllVersionsActions))
			{
				action.PropertyChanged += this.ActionPropertyChanged;
			}
		}

		private void InitializeVisibleVersions()
		{
			this.VisibleVersionsCollection = this.GetVisibleVersion();
			// Looks for the first visible beta version that offers a ProductInstallAction.
			var betaVersionVm = this.VisibleVersionsCollection.FirstOrDefault(v => v.IsBetaVersion && v.Actions.Any(a => a.Action is ProductInstallAction));
			if (betaVersionVm != null)
			{
				this.InstallBetaAction = betaVersionVm.Actions.First(a => a.Action is ProductInstallAction);
			}
			else
			{
				this.InstallBetaAction = null;
			}

			if (this.InstallBetaAction != null && this.IsInstalled == true)
			{
				// A beta already chosen stays on offer even when beta versions are not offered in
				// general; for a product that is not installed, the flag is always false.
				if (InstallationHelper.Instance.OfferBetaVersions == true || this.InstallBetaAction.IsSelected == true)
				{
					this.HasInstallBetaAction = true;
				}
				else
				{
					this.HasInstallBetaAction = false;
				}
			}
			else
			{
				this.HasInstallBetaAction = false;
			}
		}

		private ObservableCollection<ProductVersionViewModel> GetVisibleVersion()
		{
			if (AllVersionsCollection == null)
			{
				throw new InvalidOperationException("AllVersionsCollection is not initialized.");
			}

			// Keeps only versions whose license matches the product's license; the first remaining
			// item is treated as the latest version.
			var items = this.AllVersionsCollection.Where(v => v.LicenseType == this.Product.LicenseType).ToList();

			// Remove latest version (it will be displayed in product panel) and remove inconvenient beta versions
			var visibleVersions = new ObservableCollection<ProductVersionViewModel>(items.Skip(1).Where(v => v.IsBetaVersion == false || v.IsInstalled == true));

			// Add latest version always, even if it's beta:
			//	1. offer beta when user needs it (installed version is beta as well), or
			//	2. when user selected beta
			// Otherwise add next approrpiate version
			if (items.Count > 0)
			{
				var isFirstBeta = items[0].IsBetaVersion;
				var isFirstBetaInstalled = isFirstBeta && items[0].IsInstalled;
				// Checks whether any action of the first item is selected, whether or not that
				// item is a beta.
				var isFirstBetaActionSelected = items[0].Actions.Any(a => a.IsSelected);

				// For example, a latest beta that is not installed, with beta offers off and none
				// of its actions selected, is left out, so the list starts at the next version. A
				// stable latest version is always put back at position 0.
				if (isFirstBeta == false ||
					isFirstBetaInstalled == true ||
					(isFirstBeta == true && (InstallationHelper.Instance.OfferBetaVersions == true || isFirstBetaActionSelected == true)))
				{
					visibleVersions.Insert(0, items[0]);
				}
			}

			return visibleVersions;
		}

		private bool CheckIsUninstallAllActionSelected()
		{
			// True only when the remove action exists, is the uninstall-all kind and is selected.
			return this.HasRemoveAction &&
				this.RemoveAction.Action is ProductUninstallAllAction &&
				this.RemoveAction.IsSelected;
		}

		private void ActionPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only selection changes matter to listeners of StateChanged; other action property
			// changes are ignored.
			if (e.PropertyName == "IsSelected")
			{
				this.RaiseStateChanged();
			}
		}

		private void RaiseStateChanged()
		{
			if (this.StateChanged != null)
			{
				this.StateChanged(this, new EventArgs());
			}
		}

		private string GetUpdateInfo(ControlPanelItemModel model)
		{
			// With nothing installed there is no update text to show.
			if (model.LatestInstalledProductVersion == null)
			{
				return string.Empty;
			}

			if (model.LatestInstalledProductVersion is IDeterminedProductVersion)
			{
				var licensedProductVersion = model.LatestInstalledProductVersion as IDeterminedProductVersion;
				// A trial install of a product now licensed as purchased is worded as a licensed
				// upgrade rather than a plain new version.
				if (licensedProductVersion.LicenseType == LicenseType.Trial
					&& model.LicenseType == LicenseType.Purchased)
				{
					return string.Format("Licensed version available: {0}", this.GetFormattedProductVersion(model.LatestVersion.Version, model.LatestVersion.LaunchDate));
				}
			}

			return string.Format("New version available: {0}", this.GetFormattedProductVersion(model.LatestVersion.Version, model.LatestVersion.LaunchDate));
		}

		private void OpenLink(object param)
		{
			string url = param as string;
			if (url != null)
			{
				BrowserService.Instance.TryOpenUrl(url);
			}
		}

		private string GetFormattedProductVersion(string version, DateTime launchDate)
		{
			// Formats as version followed by the launch date, using an abbreviated month with a
			// dot, a two-digit day and a four-digit year in invariant culture, and upper-cases the
			// whole string so the month appears in capitals.
			return string.Format("{0} ({1})", version, launchDate.ToString("MMM. dd, yyyy", DateTimeFormatInfo.InvariantInfo)).ToUpper();
		}

		private string GetProductVersionStatus(ControlPanelItemModel model)
		{
			if (model.LatestInstalledProductVersion == null)
			{
				return "NOT INSTALLED";
			}

			// Versions that are not IDeterminedProductVersion count simply as INSTALLED.
			var determinedVersion = model.LatestInstalledProductVersion as IDeterminedProductVersion;
			if (determinedVersion == null)
			{
				return "INSTALLED";
			}

			// Determined versions
			switch (determinedVersion.ProductInstallationState)
			{
				case ProductInstallationState.Installed:
					return "INSTALLED";
				// A newer version already installed still shows as INSTALLED.
				case ProductInstallationState.NewerVersion:
					return "INSTALLED";
				case ProductInstallationState.NotInstalled:
					return "NOT INSTALLED";
				default:
					// Any state not listed here throws instead of falling back to a default label.
					throw new InvalidOperationException("Unexpected product installation state.");
			}
		}

		private string GetInstalledProductInfo(ControlPanelItemModel model)
		{
			if (model.LatestInstalledProductVersion == null)
			{
				// With nothing installed, expiry takes priority over showing the latest available
				// version.
				if (model.CheckHasExpired() == true)
				{
					return "LICENSE EXPIRED";
				}

				var latestVisibleProductInfo = this.GetLatestVisibleProductInfo(model);
				return latestVisibleProductInfo;
			}
			else if (model.LatestInstalledProductVersion is IDeterminedProductVersion)
			{
				// Determined versions
				var vm = model.LatestInstalledProductVersion as IDeterminedProductVersion;

				if (model.CheckHasExpired() == true)
				{
					return string.Format("LICENSE EXPIRED {0}", this.GetFormattedProductVersion(vm.Version, vm.LaunchDate));
				}

				// For a determined install the line shows its own license label and version, not
				// the product's current license.
				return string.Format("{0} {1}", this.GetLicense(vm.LicenseType), this.GetFormattedProductVersion(vm.Version, vm.LaunchDate));
			}
			else
			{
				// Undetermined versions
				var umv = model.LatestInstalledProductVersion as IUndeterminedProductVersion;
				if (umv == null)
				{
					throw new InvalidOperationException("Unexpected LatestInstalledProductVersion type. Can not generate product status.");
				}

				// Undetermined installs show only their relation to this installer, with an expiry
				// prefix when the license has expired.
				if (umv.Relation == InstallerRelation.NewerVersion)
				{
					if (model.CheckHasExpired() == true)
					{
						return "LICENSE EXPIRED, NEWER VERSION";
					}

					return "NEWER VERSION";
				}

				// Older, identical and both identical-with-changes relations all display as OLDER
				// VERSION.
				if (umv.Relation == InstallerRelation.OlderVersion
					|| umv.Relation == InstallerRelation.IdenticalVersion
					|| umv.Relation == InstallerRelation.IdenticalWithProductAdded
					|| umv.Relation == InstallerRelation.IdenticalWithProductConfigurationIncreased)
				{
					if (model.CheckHasExpired() == true)
					{
						return "LICENSE EXPIRED, OLDER VERSION";
					}

					return "OLDER VERSION";
				}

				// Any other relation throws.
				throw new InvalidOperationException("Unexpected UndeterminedInstalledProductVersion.Realtion type. Can not generate product version status.");
			}
		}

		private string GetLatestVisibleProductInfo(ControlPanelItemModel model)
		{
			var latestVisibleVersion = model.LatestVersion;

			// Same launch date for the latest beta and the latest version is taken to mean the
			// latest version is that beta.
			var isSameVersionStateDifferent = model.LatestBetaVersion != null && model.LatestBetaVersion.LaunchDate == model.LatestVersion.LaunchDate;
			if (InstallationHelper.Instance.OfferBetaVersions == false)
			{
				// Hide beta version (if it's actually beta)
				if (isSameVersionStateDifferent == true && model.LatestStableVersion != null)
				{
					// Falls back to the latest stable version only when one exists; otherwise the
					// beta is shown anyway.
					latestVisibleVersion = model.LatestStableVersion;
				}
			}

			return string.Format("{0} {1}", this.GetLicense(model.LicenseType), this.GetFormattedProductVersion(latestVisibleVersion.Version, latestVisibleVersion.LaunchDate));
		}

		private string GetLicense(LicenseType licenseType)
		{
			switch (licenseType)
			{
				case LicenseType.Purchased:
					return "PURCHASED";
				case LicenseType.Trial:
					return "TRIAL";
				case LicenseType.Free:
					return "FREE";
				default:
					// Unlisted license types throw, so every caller of GetLicense and of
					// GetLicenseColor needs one of the three known values.
					throw new ArgumentOutOfRangeException("Unexpected license type.");
			}
		}

		private string GetVersionColor(ControlPanelItemModel model)
		{
			// Expiry overrides every other colour rule.
			if (model.CheckHasExpired() == true)
			{
				return LicenseColors.Expired;
			}

			if (model.LatestInstalledProductVersion == null)
			{
				return this.GetLicenseColor(model.LicenseType);
			}

			// A determined install is coloured by its own license, which can differ from the
			// product's license.
			if (model.LatestInstalledProductVersion is IDeterminedProductVersion)
			{
				// Determined versions
				var vm = model.LatestInstalledProductVersion as IDeterminedProductVersion;
				return this.GetLicenseColor(vm.LicenseType);
			}
			else
			{
				// Undetermined versions
				var umv = model.LatestInstalledProductVersion as IUndeterminedProductVersion;
				if (umv == null)
				{
					throw new InvalidOperationException("Unexpected LatestInstalledProductVersion type. Can not generate product status.");
				}

				// Undetermined installs always take the Expired colour, even when the license has
				// not expired.
				return LicenseColors.Expired;
			}
		}

		private string GetLicenseColor(LicenseType licenseType)
		{
			switch (licenseType)
			{
				case LicenseType.Purchased:
					return LicenseColors.Purchase;
				case LicenseType.Trial:
					return LicenseColors.Trial;
				case LicenseType.Free:
					return LicenseColors.Free;
				default:
					throw new ArgumentOutOfRangeException("Unexpected license type.");
			}
		}

		private void ToggleAllVersionsView(object obj)
		{
			// Flips the flag; the view reacts through the AllVersionsViewActive change notice.
			this.AllVersionsViewActive = !this.AllVersionsViewActive;
		}

		private IEnumerable<ProductActionViewModel> GetInstallActionViewModels()
		{
			// Reads the actions field directly, so it must be called after Initialize has assigned
			// it.
			var defaultSection = this.actions.Where(a => a.Action is ProductInstallAction);
			var allVersionsSection = this.AllVersionsActions.Where(a => a.Action is ProductInstallAction);

			if (defaultSection == null)
			{
				return allVersionsSection;
			}
			else if (allVersionsSection != null)
			{
				// Union removes duplicates when the same install action view model is in both
				// sections.
				return defaultSection.Union(allVersionsSection);
			}

			return null;
		}

		private ProductActionViewModel GetInstallActionViewModelOrDefault()
		{
			// Searches Actions only, not the version rows or RemoveAction; it returns null when no
			// ProductInstallAction is present.
			var actionViewModel = this.actions.FirstOrDefault(a => a.Action is ProductInstallAction);

			return actionViewModel;
		}

		private bool IsProductSelectionImplicit(ProductSelection productSelection)
		{
			// These two selection values mean no user choice was made, so GetProductSelections
			// leaves them out.
			return productSelection.Selection == "NotInstall" || productSelection.Selection == "UnableToInstall";
		}

		/// <summary>
		/// Colour strings that the view binds to; GetLicenseColor and GetVersionColor choose among
		/// them, and Expired also marks undetermined installs.
		/// </summary>
		private class LicenseColors
		{
			public static string Purchase
			{
				get { return "#FF339933"; }
			}

			public static string Trial
			{
				get { return "#FF249FDA"; }
			}

			public static string Free
			{
				get { return "#FF67676B"; }
			}

			public static string Expired
			{
				get { return "#FFE92E29"; }
			}
		}
	}
}
