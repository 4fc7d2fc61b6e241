/*
 * Wraps a ControlPanelItemModel as a bindable control-panel entry. The constructor copies display
 * data from the model and calls Initialize, which derives the install state, status text, license
 * text and colors, the default actions, the remove action and one ProductVersionViewModel per
 * version. It then picks the visible versions, wires action dependencies and subscribes to every
 * action's PropertyChanged. Selection changes on those actions surface as StateChanged, and
 * callers read the user's choices back through GetPendingActions, ShouldInstall and
 * GetProductSelections. ReInitialize refreshes the model and repeats the whole derivation, while
 * Enable, Disable and ResolveIdenticalInstallerDependencies toggle IsEnabled on install actions.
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
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess.Events;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Dependencies;
using Telerik.CommonInstaller.Application.DataModel.ProductVersionDetection;
using Telerik.CommonInstaller.ControlPanel.Actions;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using RelatedInstallerDetector = Telerik.CommonInstaller.Application.Helpers.RelatedInstallerDetector;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public partial class ProductViewModel : ViewModelBase, IDependent<ProductViewModel>
    {
        #region Fields

        /// <summary>
        /// Backs IsInstalled; Initialize sets it from whether the model reports a latest installed
        /// version.
        /// </summary>
        private bool isInstalled;
        /// <summary>
        /// Backs HasInstallBetaAction and is written only through InitializeVisibleVersions.
        /// </summary>
        private bool hasInstallBetaAction;
        private bool hasBlockingIssues;
        private string blockingIssuesShortDescription;
        /// <summary>
        /// Default-view actions produced by AdvancedViewActionsRetriever.
        /// GetInstallActionViewModels and GetInstallActionViewModelOrDefault read this field
        /// directly, so they need Initialize to have run first.
        /// </summary>
        private IList<ProductActionViewModel> actions;

        private ObservableCollection<ProductVersionViewModel> visibleVersionsCollection;

        /// <summary>
        /// Assigned by Initialize only when the latest version has installation blocking issues.
        /// </summary>
        private IEnumerable<string> blockingConditions;
        /// <summary>
        /// Backs AllVersionsViewActive, which ToggleAllVersionsViewCommand flips.
        /// </summary>
        private bool allVersionsViewActive;
        private bool multipleVersionsInstalled;
        #endregion

        #region Commands

        /// <summary>
        /// Bound to OpenLink; only a string parameter opens anything, and any other parameter is
        /// ignored.
        /// </summary>
        public ICommand OpenLinkCommand { get; private set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised after CancelAllActions, after ReInitialize, and each time any subscribed action's
        /// IsSelected changes.
        /// </summary>
        public event EventHandler StateChanged;

        #endregion

        #region Props

        #region Actions
        /// <summary>
        /// Flips AllVersionsViewActive; the command parameter is not used.
        /// </summary>
        public ICommand ToggleAllVersionsViewCommand  { get; private set; }

        /// <summary>
        /// Gets or sets the collection of actions, representing the latest product version,
        /// without remove actions.
        /// </summary>
        public IList<ProductActionViewModel> Actions
        {
            get { return actions; }
            set
            {
                // Reference comparison, so assigning a different list with the same items still
                // raises PropertyChanged.
                if(this.actions != value)
                {
                    this.actions = value;
                    this.RaisePropertyChanged("Actions");
                }
            }
        }

        /// <summary>
        /// Gets the collection of actions, representing the latest product version.
        /// </summary>
        public IList<ProductActionViewModel> DefaultActions
        {
            get
            {
                // Without a remove action this is the Actions list itself. Otherwise RemoveAction
                // is appended through Union, which leaves it out if Actions already holds an equal
                // item, and ToArray gives a new snapshot on every read.
                if (!this.HasRemoveAction)
                {
                    return this.Actions;
                }

                return this.Actions.Union(new[]{this.RemoveAction}).ToArray();
            }
        }

        /// <summary>
        /// Flattens the actions of every version in AllVersionsCollection, visible or not, in
        /// collection order. Each read builds a new array, and it needs AllVersionsCollection to
        /// exist, so it can only be used after Initialize.
        /// </summary>
        public IList<ProductActionViewModel> AllVersionsActions
        {
            get { return this.AllVersionsCollection.SelectMany(v => v.Actions).ToArray(); }
        }

        #endregion

        #region Versions

        /// <summary>
        /// Initialize replaces this with a new collection on every run, and the private
        /// auto-property raises no change notification for it.
        /// </summary>
        public ObservableCollection<ProductVersionViewModel> AllVersionsCollection { get; private set; }

        /// <summary>
        /// Subset of AllVersionsCollection chosen by GetVisibleVersion; it is replaced wholesale,
        /// with a change notification, rather than edited in place.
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

        #endregion

        /// <summary>
        /// Product is assigned in the constructor, so this can be read once construction has
        /// finished.
        /// </summary>
        public string ProductCode
        {
            get { return this.Product.Code; }
        }

        /// <summary>
        /// Gets the model that defines the product.
        /// </summary>
        public ControlPanelItemModel Product { get; private set; }

        /// <summary>
        /// Gets the product description shown in the text box below the product title.
        /// </summary>
        public string Description { get; private set; }
        
        /// <summary>
        /// Gets the product title, shown first in the control panel item.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets the text shown in small under the product description.
        /// </summary>
        public string Note { get; set; }
        /// <summary>
        /// False for both null and empty Note. It is computed on read, and no notification is
        /// raised when Note changes.
        /// </summary>
        public bool HasNote
        {
            get { return !string.IsNullOrEmpty(this.Note); }
        }

        /// <summary>
        /// Represents a Link that is triggered when the user clicks the product Note.
        /// </summary>
        public Link NoteLink { get; set; }
        /// <summary>
        /// Computed on read; no notification is raised when NoteLink changes.
        /// </summary>
        public bool HasNoteLink
        {
            get { return NoteLink != null; }
        }

        /// <summary>
        /// Product flyout title, shown above the flyout text.
        /// </summary>
        public string FlyoutTitle { get; private set; }

        ///<summary>
        /// Product flyout text, shown in an expandable flyout.
        ///</summary>
        public string FlyoutText { get; private set; }

        ///<summary>
        /// Represents a Link that is clicked when the user clicks the flyout More link.
        ///</summary>
        public Link FlyoutLink { get; private set; }

        /// <summary>
        /// True when either the title or the text is non-empty; a FlyoutLink on its own does not
        /// make it true.
        /// </summary>
        public bool HasFlyout
        {
            get { return !string.IsNullOrEmpty(this.FlyoutTitle) || !string.IsNullOrEmpty(this.FlyoutText); }
        }

        /// <summary>
        /// Gets the group name for the current item.
        /// </summary>
        public string Group { get; private set; }

        /// <summary>
        /// Gets the product's image URL.
        /// </summary>
        public string ImageFilePath { get; private set; }

        /// <summary>
        /// A collection of the product's external resources - articles, tutorials and etc.
        /// </summary>
        public Link[] ExternalResources { get; private set; }

        /// <summary>
        /// Gets a concatenated string with information about the installed version, if any.
        /// The string contains license, version and launch date.
        /// </summary>
        public string ProductVersionInfo { get; private set; }

        /// <summary>
        /// Gets a string containing the installed product status - Installed/Not Installed.
        /// </summary>
        public string Status { get; private set; }

        /// <summary>
        /// Gets a string representing the product license.
        /// </summary>
        public string License { get; private set; }

        /// <summary>
        /// Gets a string representing the license tag color of the product.
        /// </summary>
        public string LicenseColor { get; private set; }

        /// <summary>
        /// Gets whether a product version was successfully determined.
        /// </summary>
        public bool IsDeterminedVersionInstalled { get; private set; }

        /// <summary>
        /// True when the model's actions include an uninstall or uninstall-all action; RemoveAction
        /// then wraps the first one found.
        /// </summary>
        public bool HasRemoveAction { get; private set; }

        /// <summary>
        /// Copied from the model on each Initialize.
        /// </summary>
        public bool IsNPMProduct { get; private set; }

        public string NPMProductLink { get; private set; }

        /// <summary>
        /// Copied from the model on each Initialize.
        /// </summary>
        public int DisplayOrderCP { get; private set; }

        /// <summary>
        /// Kept out of Actions and shown only through DefaultActions.
        /// CheckIsUninstallAllActionSelected reads its selection to choose the remove-all path in
        /// GetProductSelections.
        /// </summary>
        public ProductActionViewModel RemoveAction { get; private set; }

        /// <summary>
        /// Decided by InitializeVisibleVersions: true only for an installed product whose visible
        /// pre-release version has an install action that is offered or already selected.
        /// </summary>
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
        /// The install action of the first visible pre-release version that has one, or null when
        /// there is none.
        /// </summary>
        public ProductActionViewModel InstallBetaAction { get; private set; }

        /// <summary>
        /// Computed by GetVersionColor; an expired license takes precedence over every other case.
        /// </summary>
        public string ProductVersionInfoColor { get; private set; }

        public bool HasUpdateAction { get; private set; }

        /// <summary>
        /// Assigned only when the model has an update action.
        /// </summary>
        public string UpdateInfo { get; private set; }

        /// <summary>
        /// Initialize sets this to whether the model reports a latest installed version, so a
        /// detected version whose parts are not installed still counts as installed.
        /// </summary>
        public virtual bool IsInstalled
        {
            get { return isInstalled; }
            set
            {
                if(isInstalled != value)
                {
                    isInstalled = value;
                    this.RaisePropertyChanged("IsInstalled");
                }
            }
        }

        /// <summary>
        /// Initialize sets this only when the latest version has blocking issues and nothing is
        /// installed, so an installed product never reports blocking issues.
        /// </summary>
        public bool HasBlockingIssues
        {
            get { return this.hasBlockingIssues; }
            set 
            {
                if (this.hasBlockingIssues == value)
                {
                    return;
                }

                this.hasBlockingIssues = value;
                this.RaisePropertyChanged("HasBlockingIssues");
            }
        }

        /// <summary>
        /// Equality uses string value comparison, so assigning equal text raises no notification.
        /// </summary>
        public string BlockingIssuesShortDescription
        {
            get { return this.blockingIssuesShortDescription; }
            set
            {
                if (this.blockingIssuesShortDescription == value)
                {
                    return;
                }
                this.blockingIssuesShortDescription = value;
                this.RaisePropertyChanged("BlockingIssuesShortDescription");
            }
        }

        /// <summary>
        /// Reference comparison, so assigning a new sequence with the same items still notifies.
        /// </summary>
        public IEnumerable<string> BlockingConditions
        {
            get
            {
                return this.blockingConditions;
            }
            set
            {
                if (this.blockingConditions == value)
                {
                    return;
                }

                this.blockingConditions = value;
                this.RaisePropertyChanged("BlockingConditions");
            }
        }

        /// <summary>
        /// Indicates whether the product should be installed in the current command execution.
        /// </summary>
        public bool ShouldInstall
        {
            // For example, an uninstalled product without blocking issues whose selected pending
            // actions include one InstallAction returns true. The same product with only a
            // selected remove action returns false, because only install and update actions count.
            get 
            {
                //indicates whether the product has actions that were triggered, due to dependency
                //or manual selection and the product is not already installed and doesn't have blocking issues
                bool hasScheduledInstall = !this.HasBlockingIssues && !this.IsInstalled
                                                   && this.GetPendingActions().Where(p => p is InstallAction || p is UpdateAction).Count() > 0;
                return hasScheduledInstall;
            }
        }

        /// <summary>
        /// Copied from the model during Initialize.
        /// </summary>
        public bool MultipleVersionsInstalled
        {
            get { return this.multipleVersionsInstalled; }
            set
            {
                if (this.multipleVersionsInstalled == value)
                {
                    return;
                }

                this.multipleVersionsInstalled = value;
                this.RaisePropertyChanged("MultipleVersionsInstalled");
            }
        }

        /// <summary>
        /// Virtual and change-notifying; it is flipped by ToggleAllVersionsViewCommand.
        /// </summary>
        public virtual bool AllVersionsViewActive
        {
            get
            {
                return allVersionsViewActive;
            }
            set
            {
                if (allVersionsViewActive != value)
                {
                    allVersionsViewActive = value;
                    this.RaisePropertyChanged("AllVersionsViewActive");
                }
            }
        }
        /// <summary>
        /// Mirrors IsInstalled but raises no notification of its own when IsInstalled changes.
        /// </summary>
        public bool IsActive
        {
            get { return IsInstalled; }
        }

        /// <summary>
        /// Reflects only the first default-view install action and is false when there is none.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                var action = GetInstallActionViewModelOrDefault();
                return action != null ? action.IsEnabled : false;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The model must be non-null because its members are read at once. Display fields are
        /// copied before Initialize runs, and Initialize relies on Product being set.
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

            // Commands are created once here and survive ReInitialize, which does not recreate
            // them.
            this.OpenLinkCommand = new DelegateCommand(this.OpenLink);
            this.ToggleAllVersionsViewCommand = new DelegateCommand(ToggleAllVersionsView);

            this.Initialize();
        }

        #endregion

        #region Public API

        /// <summary>
        /// Clears every selection on the default actions, the remove action and all version
        /// actions. Each cleared action also raises StateChanged through ActionPropertyChanged, and
        /// one more StateChanged follows at the end.
        /// </summary>
        public void CancelAllActions()
        {
            var allActionVMs = new List<ProductActionViewModel>();
            allActionVMs.AddRange(this.Actions);
            if (this.RemoveAction != null)
            {
                allActionVMs.Add(this.RemoveAction);
            }

            // Version actions come from AllVersionsCollection, so actions of hidden versions are
            // cleared too.
            allActionVMs.AddRange(this.AllVersionsCollection.SelectMany(v => v.Actions).ToArray());

            // Distinct keeps an action that appears in more than one source from being handled
            // twice.
            var selectedActions = allActionVMs.Distinct().Where(a => a.IsSelected);
            foreach (var actionViewModel in selectedActions)
            {
                actionViewModel.IsSelected = false;
            }

            // This final notification fires even when no action was selected.
            this.RaiseStateChanged();
        }

        /// <summary>
        /// The model's state is refreshed before Initialize so that every derived property reflects
        /// the current installation. StateChanged is raised afterwards so listeners re-read the
        /// rebuilt actions.
        /// </summary>
        public void ReInitialize()
        {
            this.Product.RefreshState();
            this.Initialize();
            this.RaiseStateChanged();
        }

        /// <summary>
        /// Does nothing before Initialize has built AllVersionsCollection. Otherwise it reruns only
        /// the version visibility and beta-action logic, leaving actions and subscriptions as they
        /// are.
        /// </summary>
        public void ReInitializeVisibleVersions()
        {
            if (this.AllVersionsCollection != null)
            {
                this.InitializeVisibleVersions();
            }
        }

        /// <summary>
        /// Returns true only when item is installed, this product has a default install action, and
        /// item has a default ProductInstallActionBase action. The answer then comes from
        /// CheckIsProductVersionBlocking on this product's install version, given item's product
        /// version.
        /// </summary>
        public bool DependOn(ProductViewModel item)
        {
            if (item.IsInstalled)
            {
                var installAction = GetInstallActionViewModelOrDefault();
                if (installAction != null)
                {
                    var productAction = item.Actions.FirstOrDefault(a => a.Action is ProductInstallActionBase);
                    if (productAction != null)
                    {
                        return installAction.Action.Product.CheckIsProductVersionBlocking(productAction.Action.Product);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sets IsEnabled on every install action view model, default and per-version alike.
        /// </summary>
        public void Enable()
        {
            this.SetEnabledState(true);
        }

        public void Disable()
        {
            this.SetEnabledState(false);
        }

        /// <summary>
        /// Builds one of three kinds of selection. A blocked product yields a single
        /// UnableToInstall selection for the latest version. A selected remove-all yields an
        /// uninstall selection for each installed version. Otherwise each version contributes its
        /// own selection, minus those that are only implicit.
        /// </summary>
        public IEnumerable<ProductSelection> GetProductSelections()
        {
            var productSelections = new List<ProductSelection>();

            if (this.HasBlockingIssues)
            {
                var productVersion = this.Product.LatestVersion.ProductVersion;

                // The selection uses the latest version's id, code and release id, whatever
                // versions exist.
                var productSelection = ProductSelectionFactory.CreateForControlPanel(productVersion.Id, productVersion.Code, productVersion.ReleaseId, ProductStatusAction.UnableToInstall);
                productSelections.Add(productSelection);
            }
            else if(this.CheckIsUninstallAllActionSelected())
            {
                //If product has less installation removal capabilities than its remove-all functionality
                //e.g. Kendo UI Bundle has single MSI remove but its remove-all should remove all present versions
                var installedVersions = this.AllVersionsCollection.Where(pv => pv.IsInstalled);
                // If no version is installed, the remove-all branch returns an empty list.
                if (installedVersions.Any())
                {
                    var uninstallSelections = installedVersions.Select(pv => pv.GetUninstallProductSelection());

                    productSelections.AddRange(uninstallSelections);
                }
            }
            else
            {
                // Versions whose selection is NotInstall or UnableToInstall are left out, so only
                // explicit choices are returned.
                var selections = this.AllVersionsCollection
                        .Select(pv => pv.GetProductSelection())
                        .Where(pvs => !this.IsProductSelectionImplicit(pvs));

                productSelections.AddRange(selections);
            }

            return productSelections;
        }

        /// <summary>
        /// Gets the install, update, modify, repair and remove actions the user has selected for this
        /// product. A version action that stands for a selected default action (the same version's
        /// install, update or uninstall, or an uninstall covered by remove-all) is taken once, from the
        /// default view.
        /// </summary>
        public IEnumerable<InstallActionBase> GetPendingActions()
        {
            // A version action is dropped when the dependency manager matches it against a
            // selected default action in either direction. For example, if the default install of
            // the latest version and that same version's install are both selected, only the
            // default one is returned.
            var dependencyManager = new ProductActionsDependencyManager(InstallationHelper.Instance);
            var defaultActions = this.DefaultActions
                .Where(a => a.IsSelected)
                .Select(a => a.Action)
                .OfType<ProductInstallActionBase>()
                .ToArray();
            var versionActions = this.AllVersionsActions
                .Where(a => a.IsSelected)
                .Select(a => a.Action)
                .OfType<ProductInstallActionBase>()
                .Where(v => !dependencyManager.GetMatchingActions(v, defaultActions).Any()
                            && !defaultActions.Any(d => dependencyManager.GetMatchingActions(d, new[] { v }).Any()));

            // Default actions come first, followed by the remaining version actions; the result is
            // unwrapped to InstallActionBase and copied into a list.
            return defaultActions.Concat(versionActions).Select(a => a.Action).ToList();
        }

        /// <summary>
        /// Install actions are disabled only when an identical installer is detected for the latest
        /// version, that version has no blocking issues, and no installed version is reported. In
        /// every other combination they are enabled.
        /// </summary>
        internal void ResolveIdenticalInstallerDependencies()
        {
            bool setEnabled = !this.Product.LatestVersion.ProductVersion.IsIdenticalInstalled
                                || this.Product.LatestVersion.HasInstallationBlockingIssues
                                || this.Product.LatestInstalledProductVersion != null;

            this.SetEnabledState(setEnabled);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Applies the flag to the default and version install actions alike; it returns early when
        /// there are none.
        /// </summary>
        private void SetEnabledState(bool isEnabled)
        {
            var actions = this.GetInstallActionViewModels();
            if (actions == null || actions.Count() == 0)
            {
                return;
            }

            foreach (var action in actions)
            {
                action.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// The steps depend on their order: IsInstalled feeds HasBlockingIssues and the actions
        /// retriever, AllVersionsCollection must exist before the visible versions are chosen, and
        /// dependency resolution and subscriptions need both the actions and the versions.
        /// </summary>
        private void Initialize()
        {
            // Must be set before HasBlockingIssues and the actions retriever, which both read it.
            this.IsInstalled = this.Product.LatestInstalledProductVersion != null;
            this.HasBlockingIssues = this.Product.LatestVersion.HasInstallationBlockingIssues && !this.IsInstalled;
            this.IsNPMProduct = this.Product.IsNpmProduct;
            this.NPMProductLink = this.Product.NPMProductLink;
            this.BlockingIssuesShortDescription = this.Product.LatestVersion.BlockingIssuesShortDescription;

            // True only for a determined installed version; it is false when nothing is installed
            // or the version is undetermined.
            this.IsDeterminedVersionInstalled = this.Product.LatestInstalledProductVersion is IDeterminedProductVersion;

            this.ProductVersionInfo = this.GetInstalledProductInfo(this.Product);
            this.ProductVersionInfoColor = this.GetVersionColor(this.Product);
            this.Status = this.GetProductVersionStatus(this.Product);
            this.License = this.GetLicense(this.Product.LicenseType);
            this.LicenseColor = this.GetLicenseColor(this.Product.LicenseType);
            this.MultipleVersionsInstalled = this.Product.MultipleVersionsInstalled;
            this.DisplayOrderCP = this.Product.DisplayOrderCP;

            // Blocking conditions are taken from the latest version even when the product is
            // installed and HasBlockingIssues is therefore false.
            if (this.Product.LatestVersion.HasInstallationBlockingIssues)
            {
                this.BlockingConditions = this.Product.LatestVersion.BlockingIssues;
            }

            // The retriever receives the installed flag, so the default actions differ for
            // installed and uninstalled products.
            var actionsRetriever = new AdvancedViewActionsRetriever(this.Product.Actions, this.IsInstalled);
            this.Actions = actionsRetriever.GetActions();

            // The remove action is detected from the model's full action list, independently of
            // what the retriever returned for Actions.
            this.HasRemoveAction = this.Product.Actions.Any(a => a is ProductUninstallAction || a is ProductUninstallAllAction);
            if (this.HasRemoveAction)
            {
                this.RemoveAction = new ProductActionViewModel(
                    this.Product.Actions.First(a => a is ProductUninstallAction || a is ProductUninstallAllAction), false);
            }

            // UpdateInfo is refreshed only when the model currently offers an update.
            this.HasUpdateAction = this.Product.Actions.Any(a => a is ProductUpdateAction);
            if (this.HasUpdateAction)
            {
                this.UpdateInfo = this.GetUpdateInfo(this.Product);
            }

            //AdvancedViewActionsRetriever has criteria that excludes actions to be shown in Default view. No such
            //criteria exists for the Advanced view (version) actions, as those are shown regardless of their execution state.
            this.AllVersionsCollection = new ObservableCollection<ProductVersionViewModel>(this.Product.AllVersionsCollection
                                                                                                    .Select(v => new ProductVersionViewModel(v)));

            // Requires AllVersionsCollection to be assigned; GetVisibleVersion throws otherwise.
            InitializeVisibleVersions();

            // Only the actions of visible versions take part in dependency handling with the
            // default actions; hidden versions are left out.
            var actionDependenciesResolver = new ProductActionsVersionDependenciesResolver(
                                                        this.DefaultActions, 
                                                        this.VisibleVersionsCollection.SelectMany(v => v.Actions));

            actionDependenciesResolver.HandleProductActionDependencies();

            // Union removes duplicates, so each action view model is subscribed once per
            // Initialize, including actions of hidden versions.
            var productActions = this.DefaultActions.Union(this.AllVersionsActions);
            foreach(var action in productActions)
            {
                action.PropertyChanged += this.ActionPropertyChanged;
            }
        }

        /// <summary>
        /// Chooses the visible versions, then decides whether a pre-release install action is
        /// offered in the default view.
        /// </summary>
        private void InitializeVisibleVersions()
        {
            this.VisibleVersionsCollection = GetVisibleVersion();

            //If no install action in default view and latest version is pre-release check, whether installation preferences flag is on
            ProductVersionViewModel preReleaseVersion = this.VisibleVersionsCollection
                .FirstOrDefault(v => v.IsBetaVersion
                                && v.Actions.Any(a => a.Action is ProductInstallAction));

            if (preReleaseVersion != null)
            {
                // Only the first visible pre-release version with an install action supplies
                // InstallBetaAction. It is reset to null when no such version is found.
                this.InstallBetaAction = preReleaseVersion.Actions
                                    .First(a => a.Action is ProductInstallAction);
            }
            else
            {
                this.InstallBetaAction = null;
            }

            // For example, an installed product with a visible pre-release install action shows it
            // when beta versions are offered or when that action is already selected. An
            // uninstalled product never shows it.
            if (this.InstallBetaAction != null && this.IsInstalled)
            {
                if (InstallationHelper.Instance.OfferBetaVersions || this.InstallBetaAction.IsSelected)
                {
                    this.HasInstallBetaAction = true;
                    return;
                }
            }

            this.HasInstallBetaAction = false;
        }

        /// <summary>
        /// Considers only versions whose license type matches the product's, and treats the first
        /// of them as the latest, so it relies on the order of AllVersionsCollection.
        /// </summary>
        private ObservableCollection<ProductVersionViewModel> GetVisibleVersion()
        {
            if (this.AllVersionsCollection == null)
            {
                // AllVersionsCollection is built in Initialize, so this is reached only if
                // visibility is computed before Initialize has run.
                throw new InvalidOperationException("AllVersionsCollection is not initialized.");
            }

            var sameLicenseTypeVersions = this.AllVersionsCollection.Where(v => v.LicenseType == this.Product.LicenseType).ToList();
            // Every version after the first is kept if it is stable or if it is an installed
            // pre-release.
            var visibleVersions = new ObservableCollection<ProductVersionViewModel>(sameLicenseTypeVersions.Skip(1)
                .Where(v => !v.IsBetaVersion || v.IsInstalled));

            if (sameLicenseTypeVersions.Count > 0)
            {
                //Latest installed version is stable and latest beta is newer than stable => beta action is available
                bool latestVersionIsBeta = sameLicenseTypeVersions[0].IsBetaVersion;
                bool latestBetaInstalled = latestVersionIsBeta && sameLicenseTypeVersions[0].IsInstalled;
                bool betaActionActive = sameLicenseTypeVersions[0].Actions.Any(a => a.IsSelected);
                // Because && binds tighter than ||, this reads as: latest is stable, or latest is
                // an installed beta, or (latest is beta and betas are offered), or one of its
                // actions is selected. For example, an uninstalled latest beta with betas not
                // offered and nothing selected is hidden.
                if (!latestVersionIsBeta || latestBetaInstalled ||
                      (latestVersionIsBeta && InstallationHelper.Instance.OfferBetaVersions || betaActionActive))
                {
                    // Inserting at index 0 keeps the latest version first in the visible list.
                    visibleVersions.Insert(0, sameLicenseTypeVersions[0]);
                }
            }

            return visibleVersions;
        }

        /// <summary>
        /// True only when the remove action is an uninstall-all action and the user has selected
        /// it.
        /// </summary>
        private bool CheckIsUninstallAllActionSelected()
        {
            return this.HasRemoveAction
                && this.RemoveAction.Action is ProductUninstallAllAction
                && this.RemoveAction.IsSelected;
        }

        /// <summary>
        /// Only selection changes matter; changes to other action properties raise nothing.
        /// </summary>
        private void ActionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                this.RaiseStateChanged();
            }
        }

        /// <summary>
        /// Copying the handler to a local first means the null check and the invocation see the
        /// same delegate.
        /// </summary>
        private void RaiseStateChanged()
        {
            EventHandler dlg = this.StateChanged;
            if (dlg != null)
            {
                dlg(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns an empty string when nothing is installed. For an installed trial on a product
        /// licensed as purchased, the text announces a licensed version. Otherwise it announces a
        /// new version, formatted from the latest version.
        /// </summary>
        private string GetUpdateInfo(ControlPanelItemModel model)
        {
            if (model.LatestInstalledProductVersion == null) { return string.Empty; }

            if ((model.LatestInstalledProductVersion is IDeterminedProductVersion) &&
                 (model.LatestInstalledProductVersion as IDeterminedProductVersion).LicenseType == LicenseType.Trial && model.LicenseType == LicenseType.Purchase)
            {
                return string.Format("Licensed version available: {0}", GetFormattedProductVersion(model.LatestVersion.Version, model.LatestVersion.LaunchDate));
            }

            return string.Format("New version available: {0}", GetFormattedProductVersion(model.LatestVersion.Version, model.LatestVersion.LaunchDate));
        }

        /// <summary>
        /// Non-string parameters, including null, are ignored without error.
        /// </summary>
        private void OpenLink(object param)
        {
            string link = param as string;
            if (link != null)
            {
                BrowserService.Instance.TryOpenUrl(link);
            }
        }

        /// <summary>
        /// The date uses the invariant culture with the "MMM. dd, yyyy" pattern, and the whole text
        /// is upper-cased. For version "1.2" this gives "1.2 (" followed by the upper-cased date
        /// and ")".
        /// </summary>
        private string GetFormattedProductVersion(string version, DateTime launchDate)
        {
            var formattedString = string.Format("{0} ({1})", version, launchDate.ToString("MMM. dd, yyyy", DateTimeFormatInfo.InvariantInfo));
            return formattedString.ToUpper();
        }

        /// <summary>
        /// An undetermined installed version always reads INSTALLED. A determined one reads
        /// INSTALLED when fully or partially installed.
        /// </summary>
        private string GetProductVersionStatus(ControlPanelItemModel model)
        {
            if (model.LatestInstalledProductVersion == null)
            {
                return "NOT INSTALLED";
            }

            var determinedProductVersion = model.LatestInstalledProductVersion as IDeterminedProductVersion;
            if (determinedProductVersion == null)
            {
                return "INSTALLED";
            }
   
            // A detected version none of whose parts is installed counts as not installed in the
            // status text, although IsInstalled is still true for it. Any other state throws.
            switch (determinedProductVersion.ProductInstallationState)
            {
                case ProductInstallationState.FullyInstalled:
                    return "INSTALLED";
                case ProductInstallationState.PartiallyInstalled:
                    return "INSTALLED";
                case ProductInstallationState.NotInstalled:
                    return "NOT INSTALLED";
                default:
                    throw new InvalidOperationException("Unexpected product installation state.");
            }
        }

        /// <summary>
        /// Without an installed version, it shows either the expiry text or the latest visible
        /// version's info. A determined version shows its license and version, prefixed by the
        /// expiry text when expired. An undetermined version is described only by its relation to
        /// the installer, as newer or older.
        /// </summary>
        private string GetInstalledProductInfo(ControlPanelItemModel model)
        {
            if (model.LatestInstalledProductVersion == null)
            {
                if (model.CheckHasExpired())
                {
                    return "LICENSE EXPIRED";
                }

                return GetLatestVisibleProductInfo(model);
            }

            if (model.LatestInstalledProductVersion is IDeterminedProductVersion)
            {
                IDeterminedProductVersion determinedProductVersion = model.LatestInstalledProductVersion as IDeterminedProductVersion;

                if (model.CheckHasExpired())
                {
                    return string.Format("LICENSE EXPIRED {0}", GetFormattedProductVersion(determinedProductVersion.Version, determinedProductVersion.LaunchDate));
                }

                return string.Format("{0} {1}", GetLicense(determinedProductVersion.LicenseType), GetFormattedProductVersion(determinedProductVersion.Version, determinedProductVersion.LaunchDate));
            }

            // Only determined and undetermined installed versions are handled; any other
            // implementation throws.
            var undeterminedProductVersion = model.LatestInstalledProductVersion as IUndeterminedProductVersion;
            if (undeterminedProductVersion == null)
            {
                throw new InvalidOperationException("Unexpected LatestInstalledProductVersion type. Can not generate product status.");
            }

            // A newer installed version is reported without a version number, since none is known.
            if (undeterminedProductVersion.Relation == RelatedInstallerDetector.InstallerRelation.NewerVersion)
            {
                if (model.CheckHasExpired())
                {
                    return "LICENSE EXPIRED, NEWER VERSION";
                }
                return "NEWER VERSION";
            }

            // Previous, parallel previous, conflicting and identical relations are all reported as
            // an older version.
            if (undeterminedProductVersion.Relation == RelatedInstallerDetector.InstallerRelation.PreviousVersion ||
                undeterminedProductVersion.Relation == RelatedInstallerDetector.InstallerRelation.ParallelPreviousVersion ||
                undeterminedProductVersion.Relation == RelatedInstallerDetector.InstallerRelation.ConflictingVersion ||
                undeterminedProductVersion.Relation == RelatedInstallerDetector.InstallerRelation.Identical)
            {
                if (model.CheckHasExpired())
                {
                    return "LICENSE EXPIRED, OLDER VERSION";
                }
                return "OLDER VERSION";
            }

            throw new InvalidOperationException("Unexpected UndeterminedInstalledProductVersion.Realtion type. Can not generate product version status.");
        }

        /// <summary>
        /// The latest version counts as a beta when its launch date equals the latest beta's. In
        /// that case, when betas are not offered and a stable version exists, the latest stable
        /// version's info is shown instead.
        /// </summary>
        private string GetLatestVisibleProductInfo(ControlPanelItemModel model)
        {
            var versionModel = model.LatestVersion;
            bool isBetaLatestVersion = model.LatestBetaVersion != null ? model.LatestBetaVersion.LaunchDate == model.LatestVersion.LaunchDate : false;
            //Defaults to Version data. If there is no installed version, data about latest stable version is shown
            if (!InstallationHelper.Instance.OfferBetaVersions && isBetaLatestVersion && model.LatestStableVersion != null)
            {
                versionModel = model.LatestStableVersion;
            }

            return string.Format("{0} {1}", GetLicense(model.LicenseType), GetFormattedProductVersion(versionModel.Version, versionModel.LaunchDate));
        }

        /// <summary>
        /// Maps each license type to its tag text and throws for any value other than the three
        /// handled.
        /// </summary>
        private string GetLicense(LicenseType licenseType)
        {
            switch (licenseType)
            {
                case LicenseType.Purchase:
                    return "PURCHASED";
                case LicenseType.Trial:
                    return "TRIAL";
                case LicenseType.Free:
                    return "FREE";
                default:
                    throw new ArgumentOutOfRangeException("Unexpected license type.");
            }
        }

        /// <summary>
        /// Expiry is checked first, so an expired license shows the expired color whatever is
        /// installed. Otherwise the color follows the product license when nothing is installed, or
        /// the installed version's license when it is determined.
        /// </summary>
        private string GetVersionColor(ControlPanelItemModel model)
        {
            if (model.CheckHasExpired())
            {
                return LicenseColors.Expired; 
            }

            if (model.LatestInstalledProductVersion == null)
            {
                return GetLicenseColor(model.LicenseType);
            }

            if (model.LatestInstalledProductVersion is IDeterminedProductVersion)
            {
                IDeterminedProductVersion determinedProductVersion = model.LatestInstalledProductVersion as IDeterminedProductVersion;
                return GetLicenseColor(determinedProductVersion.LicenseType); 
            }

            if (!(model.LatestInstalledProductVersion is IUndeterminedProductVersion))
            {
                throw new InvalidOperationException("Unexpected LatestInstalledProductVersion type. Can not generate product status.");
            }

            // Undetermined installed versions are always shown with the expired color.
            return LicenseColors.Expired; 
            }

        /// <summary>
        /// Same license mapping as GetLicense, but it returns the tag colors instead of text.
        /// </summary>
        private string GetLicenseColor(LicenseType licenseType)
        { 
            switch (licenseType)
            {
                case LicenseType.Purchase:
                    return LicenseColors.Purchase;
                case LicenseType.Trial:
                    return LicenseColors.Trial;
                case LicenseType.Free:
                    return LicenseColors.Free;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected license type.");
            }
        }
        #endregion
        
        /// <summary>
        /// The command parameter is ignored; each call flips the current state.
        /// </summary>
        private void ToggleAllVersionsView(object obj)
        {
            this.AllVersionsViewActive = !this.AllVersionsViewActive;
        }
        
        #region InstallActions helpers

        /// <summary>
        /// Combines install actions from the default view and from every version; Union removes any
        /// view model that appears in both.
        /// </summary>
        private IEnumerable<ProductActionViewModel> GetInstallActionViewModels()
        {
            var defaultActionVMs = this.actions.Where(a => a.Action is ProductInstallAction);
            var versionActionVMs = this.AllVersionsActions.Where(a => a.Action is ProductInstallAction);

            if (defaultActionVMs == null) { return versionActionVMs; }
            if (versionActionVMs != null) { return defaultActionVMs.Union(versionActionVMs); }

            return null;
        }

        /// <summary>
        /// Looks only at the default view's actions and returns null when none of them is an
        /// install action.
        /// </summary>
        private ProductActionViewModel GetInstallActionViewModelOrDefault()
        {
            var defaultActionVMs = this.actions.Where(a => a.Action is ProductInstallAction);
            return defaultActionVMs.FirstOrDefault();
        }

        /// <summary>
        /// Compares against the literal selection strings NotInstall and UnableToInstall.
        /// </summary>
        private bool IsProductSelectionImplicit(ProductSelection productSelection)
        {
            return productSelection.Selection == "NotInstall"
                || productSelection.Selection == "UnableToInstall";
        }

        #endregion

        #region License colors

        /// <summary>
        /// Fixed color strings for the license tags and the version info, one per license type plus
        /// one for expired or undetermined states.
        /// </summary>
        private static class LicenseColors
        {
            public static string Purchase { get { return "#FF339933"; } }
            public static string Trial { get { return "#FF249FDA"; } }
            public static string Free { get { return "#FF67676B"; } }
            public static string Expired { get { return "#FFE92E29"; } }
        }

        #endregion
    }
}
