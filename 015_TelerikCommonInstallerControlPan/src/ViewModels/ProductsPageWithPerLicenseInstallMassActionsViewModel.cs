/*
 * Backs a product list page that keeps every product view model, a view of them filtered by
 * license type and product family, and a subset of that view without NPM products that the mass
 * actions work on. The Install All, Update All and per-license Install All commands select or
 * clear highlighted actions across that subset. Each product's StateChanged event leads back into
 * dependency resolution, the pending-actions flag and the recomputed checked and enabled states of
 * those mass controls. Reinitialize swaps the whole product set under a static lock, resubscribes
 * the events and rebuilds the counts and lists. Commit asks for prerequisite consent and then
 * navigates to the preview page, and usage metrics go out through the runtime service client.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Dependencies;
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.ControlPanel.UserSettings;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Events;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.DataStructures;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    /// <summary>
    /// PageName, Navigate and the navigation-pending state are not declared here and come from
    /// NavigationPageViewModel; the class adds the product lists and the commands bound by the
    /// page.
    /// </summary>
    public class ProductsPageWithPerLicenseInstallMassActionsViewModel : NavigationPageViewModel, IProductsPageViewModel
    {
        #region Metrics

        /// <summary>
        /// Metric keys passed to ReportMetricsAsync: the first comes from the unfiltered Install
        /// All command, the second from the per-license commands, and the third from license filter
        /// changes made after Initialize has finished.
        /// </summary>
        private const string InstallAllUsedMetric = "InstallAllUsed";
        private const string PerLicenseInstallAllUsedMetric = "PerLicenseInstallAllUsed";
        private const string LicenseTypeFilterUsedMetric = "LicenseTypeFilterUsed";
        #endregion
        /// <summary>
        /// Text values compared without regard to case against ProductViewModel.License; they are
        /// separate from the LicenseType enum used by the filters, so the per-license commands
        /// match on strings and not on the enum.
        /// </summary>
        private static class ProductLicense
        {
            public const string Purchased = "Purchased";
            public const string Trial = "Trial";
            public const string Free = "Free";
        }

        private readonly RuntimeServiceClient trackingService;
        private IInstallerDialogService dialogService;
        private SettingsRepository settingsRepository;
        /// <summary>
        /// Works out dependencies between product actions; it is given each product's Actions
        /// united with its AllVersionsActions, and HandleProductActionsDependencies uses it when a
        /// product's state changes.
        /// </summary>
        private DependencyResolver<ProductActionViewModel> productActionsDependenciesResolver;
        private DependencyResolver<ProductViewModel> productViewModeldDependencyResolver;

        /// <summary>
        /// Holds every product view model; FilteredProducts and MassActionProducts are refilled
        /// from it and hold the same instances, not copies.
        /// </summary>
        private readonly ObservableCollection<ProductViewModel> products = new ObservableCollection<ProductViewModel>();
        /// <summary>
        /// Static, so the lock taken in Reinitialize and Refresh is shared by all instances of this
        /// view model.
        /// </summary>
        private static readonly object SyncObject = new object();

        /// <summary>
        /// Kept false while Initialize picks the default license filter, so that first selection
        /// sends no metric; Initialize sets it to true as its last step.
        /// </summary>
        private bool shouldTrackLicenseTypeFilterUsage = false;

        private bool busy;
        private bool hasPendingActions;
        private bool isProductDropDownExpanded;
        private bool shouldHideBottomBar;
        private bool hasUpdates;
        private bool hasProducts;
        private bool hasInstalls;
        private bool isInstallAllButtonEnabled;
        private bool isUpdateAllButtonEnabled;
        private bool installAllCheched;
        private bool updateAllCheched;
        private bool installAllPurchasedChecked;
        private bool installAllTrialChecked;
        private bool installAllFreeChecked;
        private bool installAllPurchasedCheckboxEnabled;
        private bool installAllTrialCheckboxEnabled;
        private bool installAllFreeCheckboxEnabled;
        private string noLicensedProductsAvailableLink;
        private string noLicensedProductsAvailableLinkLabel;
        private ProductViewModel selectedProduct;
        private LicenseTypeFilter selectedLicenseType;
        private ProductFamilyFilter selectedProductFamilyFilter;

        /// <summary>
        /// Unlike the injection constructor, this one has no dispatcher: the filtered list is a
        /// plain ObservableCollection and the settings come from a new
        /// ControlPanelSettingsRepository.
        /// </summary>
        public ProductsPageWithPerLicenseInstallMassActionsViewModel(
            IInstallerDialogService dialogService,
            RuntimeServiceClient trackingService)
        {
            this.trackingService = trackingService;
            this.filteredProducts = new ObservableCollection<ProductViewModel>();
            
            // Both collections must exist before Initialize, because setting the default license
            // filter there runs RefreshFilteredProducts, which clears and refills them. At this
            // point the filtered list is empty, so the mass-action list starts empty.
            this.massActionsProducts = this.GetMassActionProducts(this.filteredProducts);
            this.Initialize(dialogService, new ControlPanelSettingsRepository());
        }

        /// <summary>
        /// The Unity container calls this constructor because of InjectionConstructor; the main
        /// dispatcher is handed only to the ThreadSafeObservableCollection that backs
        /// FilteredProducts.
        /// </summary>
        [InjectionConstructor]
        public ProductsPageWithPerLicenseInstallMassActionsViewModel(
            IInstallerDialogService dialogService,
            SettingsRepository settingsRepository,
            Dispatcher mainDispatcher,
            RuntimeServiceClient trackingService)
        {
            this.trackingService = trackingService;
            this.filteredProducts = new ThreadSafeObservableCollection<ProductViewModel>(mainDispatcher);
            this.massActionsProducts = this.GetMassActionProducts(this.filteredProducts);
            this.Initialize(dialogService, settingsRepository);
        }

        /// <summary>
        /// Replaces the product set. Handlers are removed from the old view models before the list
        /// is cleared, so they no longer call ProductStateChanged; new view models are built from
        /// the item models and subscribed, then counts and both derived lists are rebuilt. An empty
        /// input leaves HasProducts false.
        /// </summary>
        public void Reinitialize(IList<ControlPanelItemModel> products)
        {
            lock (SyncObject)
            {
                this.UnsubscribeProducts(this.Products);
                this.Products.Clear();
                foreach (var product in this.CreateProductViewModels(products))
                {
                    this.Products.Add(product);
                }

                this.SubscribeProducts(this.Products);
                // The counts depend only on Products and the family filter, not on the derived
                // lists, so they can run before RefreshFilteredProducts.
                this.RefreshLicenseCounts();
                this.RefreshFilteredProducts();
            }
        }

        /// <summary>
        /// Keeps the same view model instances and subscriptions. The static installation cache is
        /// refreshed before each product's ReInitialize, then the mass-action states and
        /// product-level dependencies are recomputed. FilteredProducts is not rebuilt here.
        /// </summary>
        public void Refresh()
        {
            lock (SyncObject)
            {
                InstallationStateCache.RefreshCache();
                foreach (var pvm in this.Products)
                {
                    pvm.ReInitialize();
                }

                this.UpdateMassActionsState();
                this.HandleProductDependencies();
            }
        }

        public bool Busy
        {
            get { return this.busy; }
            set
            {
                if (this.busy == value)
                {
                    return;
                }

                this.busy =
                    value;
                this.RaisePropertyChanged(
                    "Busy");
            }
        }

        /// <summary>
        /// Cancel All and Commit are disabled while navigation is pending and enabled again when it
        /// ends.
        /// </summary>
        public override void SetNavigationPending(bool navigationPending)
        {
            base.SetNavigationPending(navigationPending);
            this.CancelAllCommand.CanExecute = !navigationPending;
            this.CommitCommand.CanExecute = !navigationPending;
        }

        /// <summary>
        /// Covers all Products, including those hidden by the filters; ProductStateChanged sets
        /// HasPendingActions from the Count of this list.
        /// </summary>
        public IList<InstallActionBase> GetPendingActions()
        {
            return this.Products.SelectMany(p => p.GetPendingActions())
                .ToList();
        }
		
        /// <summary>
        /// Selection goes by ShouldInstall alone. The iterator is lazy, so Products is read each
        /// time the result is enumerated; Commit sends each returned product's latest version to
        /// the consent check.
        /// </summary>
        public IEnumerable<ProductViewModel> GetNotBlockedSelectedProducts()
        {
            foreach (var product in this.Products)
            {
                if (product.ShouldInstall)
                {
                    yield return product;
                }
            }
        }

        /// <summary>
        /// Lazy like the other getters: products with blocking issues are found while the caller
        /// enumerates, not when the method is called.
        /// </summary>
        public IEnumerable<ProductViewModel> GetBlockedProducts()
        {
            foreach (var product in this.Products)
            {
                if (product.HasBlockingIssues)
                {
                    yield return product;
                }
            }
        }

        public IEnumerable<ProductViewModel> GetInstalledProducts()
        {
            foreach (var product in this.Products)
            {
                if (product.IsInstalled)
                {
                    yield return product;
                }
            }
        }

        /// <summary>
        /// Flattens the selections of every product, not only those shown by the current filters.
        /// </summary>
        public IEnumerable<ProductSelection> GetProductsSelections()
        {
            return this.Products.SelectMany(p => p.GetProductSelections());
        }

        /// <summary>
        /// Opening the per-product drop-down disables the Install All and Update All buttons, and
        /// both are recomputed before the change is raised. IsBottomBarExpanded has no field of its
        /// own, so a change for it is raised here as well.
        /// </summary>
        public bool IsProductDropDownExpanded
        {
            get
            {
                return this.isProductDropDownExpanded;
            }

            set
            {
                if (this.isProductDropDownExpanded == value)
                {
                    return;
                }

                this.isProductDropDownExpanded = value;
                this.RefreshIsInstallAllButtonEnabled();
                this.RefreshIsUpdateAllButtonEnabled();
                this.RaisePropertyChanged("IsProductDropDownExpanded");
                this.RaisePropertyChanged("IsBottomBarExpanded");
            }
        }

        /// <summary>
        /// Set only from ProductStateChanged in this class; it also raises IsBottomBarExpanded,
        /// which depends on it.
        /// </summary>
        public bool HasPendingActions
        {
            get
            {
                return this.hasPendingActions;
            }

            set
            {
                if (this.hasPendingActions == value)
                {
                    return;
                }

                this.hasPendingActions = value;
                this.RaisePropertyChanged("HasPendingActions");
                this.RaisePropertyChanged("IsBottomBarExpanded");
            }
        }

        public bool ShouldHideBottomBar
        {
            get
            {
                return this.shouldHideBottomBar;
            }

            set
            {
                if (this.shouldHideBottomBar == value)
                {
                    return;
                }

                this.shouldHideBottomBar = value;
                this.RaisePropertyChanged("IsBottomBarExpanded");
                this.RaisePropertyChanged("ShouldHideBottomBar");
            }
        }

        /// <summary>
        /// Computed each time it is read, and each of its three inputs raises a change for it. For
        /// example, pending actions with the drop-down closed and the bar not hidden gives true,
        /// and opening the drop-down turns it false.
        /// </summary>
        public bool IsBottomBarExpanded
        {
            get
            {
                return this.HasPendingActions && (!this.IsProductDropDownExpanded) && (!this.ShouldHideBottomBar);
            }
        }

        public DelegateCommand CancelAllCommand { get; private set; }

        /// <summary>
        /// Runs CancelAllActions on every product in Products, including those hidden by the
        /// filters and NPM products, unlike the mass cancel helpers.
        /// </summary>
        public void CancelAll()
        {
            foreach (var product in this.Products)
            {
                product.CancelAllActions();
            }
        }

        public DelegateCommand CommitCommand { get; private set; }

        public ObservableCollection<ProductViewModel> Products
        {
            get { return this.products; }
        }

        /// <summary>
        /// Subset of FilteredProducts without NPM products. MassAction, MassCancelAction and the
        /// mass-state calculations walk only this list, so the mass controls leave NPM products
        /// untouched.
        /// </summary>
        private readonly ObservableCollection<ProductViewModel> massActionsProducts;

        /// <summary>
        /// Initialize fills it with four entries: no license (all products), Trial, Purchase and
        /// Free. Index 0 is the default selection.
        /// </summary>
        private readonly IList<LicenseTypeFilter> licenseTypeFilters = new List<LicenseTypeFilter>();

        public ICommand ProductActionCommand { get; private set; }

        public ICommand HideProductDropDownCommand { get; private set; }

        /// <summary>
        /// Set by DoProductAction; it becomes null when the command parameter is not a
        /// ProductViewModel.
        /// </summary>
        public ProductViewModel SelectedProduct
        {
            get
            {
                return this.selectedProduct;
            }

            set
            {
                if (this.selectedProduct == value)
                {
                    return;
                }

                this.selectedProduct =
                    value;
                this.RaisePropertyChanged(
                    "SelectedProduct");
            }
        }

        /// <summary>
        /// Set by UpdateMassActionsState; when it changes, the Update All button state is
        /// recomputed before the change is raised.
        /// </summary>
        public bool HasUpdates
        {
            get
            {
                return this.hasUpdates;
            }

            set
            {
                if (this.hasUpdates == value)
                {
                    return;
                }

                this.hasUpdates = value;
                this.RefreshIsUpdateAllButtonEnabled();
                this.RaisePropertyChanged("HasUpdates");
            }
        }

        public bool HasProducts
        {
            get
            {
                return this.hasProducts;
            }

            set
            {
                if (this.hasProducts == value)
                {
                    return;
                }

                this.hasProducts = value;
                this.RaisePropertyChanged("HasProducts");
            }
        }

        public DelegateCommand UpdateAllCommand { get; private set; }

        public DelegateCommand InstallAllCommand { get; private set; }

        public DelegateCommand InstallAllPurchasedCommand { get; private set; }

        public DelegateCommand InstallAllTrialCommand { get; private set; }

        public DelegateCommand InstallAllFreeCommand { get; private set; }

        /// <summary>
        /// The order matters here. The Install All button state is recomputed first because
        /// RefreshLicenseMassActionsEnabled reads IsInstallAllButtonEnabled to decide whether the
        /// per-license checkboxes are enabled.
        /// </summary>
        public bool HasInstalls
        {
            get
            {
                return this.hasInstalls;
            }

            set
            {
                if (this.hasInstalls == value)
                {
                    return;
                }

                this.hasInstalls = value;

                this.RefreshIsInstallAllButtonEnabled();
                this.RefreshLicenseMassActionsEnabled();

                this.RaisePropertyChanged("HasInstalls");
            }
        }

        /// <summary>
        /// Written by RefreshIsInstallAllButtonEnabled from HasInstalls, the drop-down state and
        /// the license filter.
        /// </summary>
        public bool IsInstallAllButtonEnabled
        {
            get
            {
                return this.isInstallAllButtonEnabled;
            }

            set
            {
                if (this.isInstallAllButtonEnabled == value)
                {
                    return;
                }

                this.isInstallAllButtonEnabled =
                    value;
                this.RaisePropertyChanged(
                    "IsInstallAllButtonEnabled");
            }
        }

        public bool IsUpdateAllButtonEnabled
        {
            get
            {
                return this.isUpdateAllButtonEnabled;
            }

            set
            {
                if (this.isUpdateAllButtonEnabled == value)
                {
                    return;
                }

                this.isUpdateAllButtonEnabled =
                    value;
                this.RaisePropertyChanged(
                    "IsUpdateAllButtonEnabled");
            }
        }

        /// <summary>
        /// Written by RefreshLicenseMassActionsEnabled. It can only become true while the Install
        /// All button is disabled.
        /// </summary>
        public bool InstallAllPurchasedCheckboxEnabled
        {
            get
            {
                return this.installAllPurchasedCheckboxEnabled;
            }
            set
            {
                if (this.installAllPurchasedCheckboxEnabled != value)
                {
                    this.installAllPurchasedCheckboxEnabled = value;
                    this.RaisePropertyChanged("InstallAllPurchasedCheckboxEnabled");
                }
            }
        }

        public bool InstallAllTrialCheckboxEnabled
        {
            get
            {
                return this.installAllTrialCheckboxEnabled;
            }
            set
            {
                if (this.installAllTrialCheckboxEnabled != value)
                {
                    this.installAllTrialCheckboxEnabled = value;
                    this.RaisePropertyChanged("InstallAllTrialCheckboxEnabled");
                }
            }
        }

        public bool InstallAllFreeCheckboxEnabled
        {
            get
            {
                return this.installAllFreeCheckboxEnabled;
            }
            set
            {
                if (this.installAllFreeCheckboxEnabled != value)
                {
                    this.installAllFreeCheckboxEnabled = value;
                    this.RaisePropertyChanged("InstallAllFreeCheckboxEnabled");
                }
            }
        }

        /// <summary>
        /// The setter only stores the value and raises a change; actions are selected through
        /// InstallAllCommand, and UpdateMassActionsState writes this flag back from the selections
        /// that actually exist.
        /// </summary>
        public bool InstallAllChecked
        {
            get
            {
                return this.installAllCheched;
            }

            set
            {
                if (this.installAllCheched == value)
                {
                    return;
                }

                this.installAllCheched =
                    value;
                this.RaisePropertyChanged(
                    "InstallAllChecked");
            }
        }

        public bool UpdateAllChecked
        {
            get
            {
                return this.updateAllCheched;
            }

            set
            {
                if (this.updateAllCheched == value)
                {
                    return;
                }

                this.updateAllCheched =
                    value;
                this.RaisePropertyChanged(
                    "UpdateAllChecked");
            }
        }

        /// <summary>
        /// Like the other two per-license flags, it is recomputed by
        /// UpdateLicenseSpecificMassActions after every mass-state refresh.
        /// </summary>
        public bool InstallAllPurchasedChecked
        {
            get
            {
                return this.installAllPurchasedChecked;
            }
            set
            {
                if (this.installAllPurchasedChecked != value)
                {
                    this.installAllPurchasedChecked = value;
                    this.RaisePropertyChanged("InstallAllPurchasedChecked");
                }
            }
        }

        public bool InstallAllTrialChecked
        {
            get
            {
                return this.installAllTrialChecked;
            }
            set
            {
                if (this.installAllTrialChecked != value)
                {
                    this.installAllTrialChecked = value;
                    this.RaisePropertyChanged("InstallAllTrialChecked");
                }
            }
        }

        public bool InstallAllFreeChecked
        {
            get
            {
                return this.installAllFreeChecked;
            }
            set
            {
                if (this.installAllFreeChecked != value)
                {
                    this.installAllFreeChecked = value;
                    this.RaisePropertyChanged("InstallAllFreeChecked");
                }
            }
        }

        public IList<LicenseTypeFilter> LicenseTypeFilters 
        {
            get { return this.licenseTypeFilters; }
        }
        
        /// <summary>
        /// A ThreadSafeObservableCollection or a plain ObservableCollection, depending on the
        /// constructor; RefreshFilteredProducts clears and refills this same instance.
        /// </summary>
        private readonly ObservableCollection<ProductViewModel> filteredProducts;

        public ObservableCollection<ProductViewModel> FilteredProducts
        {
            get { return this.filteredProducts; }
        }

        public ObservableCollection<ProductViewModel> MassActionProducts
        {
            get { return this.massActionsProducts; }
        }

        public LicenseTypeFilter SelectedLicenseTypeFilter
        {
            get
            {
                return this.selectedLicenseType;
            }

            set
            {
                if (this.selectedLicenseType == value)
                {
                    return;
                }

                this.selectedLicenseType = value;

                // The button is recomputed before the lists, and the checkbox enablement after it,
                // because that enablement reads the button. For example, picking the no-license
                // entry disables Install All, which lets a per-license checkbox turn on if it has
                // installable products; picking Trial enables Install All when there are installs
                // and turns the per-license checkboxes off.
                this.RefreshIsInstallAllButtonEnabled();
                this.RefreshFilteredProducts();
                this.RefreshLicenseMassActionsEnabled();

                // False only while Initialize runs, so the default selection is not reported as a
                // user choice.
                if (this.shouldTrackLicenseTypeFilterUsage)
                {
                    this.TrackLicenseTypeFilterUsage();
                }
                this.RaisePropertyChanged("SelectedLicenseTypeFilter");
            }
        }

        public ProductFamilyFilter SelectedProductFamilyFilter
        {
            get
            {
                return this.selectedProductFamilyFilter;
            }

            set
            {
                if (this.selectedProductFamilyFilter == value)
                {
                    return;
                }

                // A null value leaves the previous link and label in place, while the lists and
                // counts are still rebuilt below.
                if (value != null)
                {
                    this.NoLicensedProductsAvailableLink = this.GetNoLicensedProductsAvailableLink(
                        value.ProductFamily);
                    this.NoLicensedProductsAvailableLinkLabel = this.GetNoLicensedProductsAvailableLinkLabel(
                        value.ProductFamily);
                }

                this.selectedProductFamilyFilter = value;

                this.RefreshFilteredProducts();
                this.RefreshLicenseCounts();
                this.RefreshLicenseMassActionsEnabled();

                this.RaisePropertyChanged("SelectedProductFamilyFilter");
            }
        }

        public string NoLicensedProductsAvailableLink
        {
            get
            {
                return this.noLicensedProductsAvailableLink;
            }
            set
            {
                if (this.noLicensedProductsAvailableLink == value)
                {
                    return;
                }

                this.noLicensedProductsAvailableLink = value;
                this.RaisePropertyChanged(
                    "NoLicensedProductsAvailableLink");
            }
        }

        public string NoLicensedProductsAvailableLinkLabel
        {
            get
            {
                return this.noLicensedProductsAvailableLinkLabel;
            }
            set
            {
                if (this.noLicensedProductsAvailableLinkLabel == value)
                {
                    return;
                }

                this.noLicensedProductsAvailableLinkLabel = value;
                this.RaisePropertyChanged(
                    "NoLicensedProductsAvailableLinkLabel");
            }
        }

        public ICommand NavigateBackCommand { get; private set; }

        /// <summary>
        /// A null license or family means no restriction. For example, Trial with a null family
        /// accepts any Trial product, a null license with the UI family accepts any UI product
        /// whatever its license, and two nulls accept everything.
        /// </summary>
        private static bool ProductMatchesFilter(
            ProductViewModel product,
            LicenseType? selectedLicense,
            ProductFamily? selectedProductFamily)
        {
            if (selectedLicense.HasValue
                && product.Product.LicenseType != selectedLicense.Value)
            {
                return false;
            }

            if (selectedProductFamily.HasValue)
            {
                return product.Product.ProductFamily == selectedProductFamily.Value;
            }

            return true;
        }

        /// <summary>
        /// Copies into a new collection the products whose IsNPMProduct equals false. The
        /// constructors call it on the freshly created, empty filtered list, so the result starts
        /// empty and RefreshFilteredProducts fills it later.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ProductViewModel> GetMassActionProducts(System.Collections.ObjectModel.ObservableCollection<ProductViewModel> filteredProducts)
        {
            System.Collections.ObjectModel.ObservableCollection<ProductViewModel> massActionProducts = new System.Collections.ObjectModel.ObservableCollection<ProductViewModel>();
            foreach (var product in filteredProducts)
            {
                if(product.IsNPMProduct == false)
                {
                    massActionProducts.Add(product);
                }
            }
            
            return massActionProducts;
        }

        /// <summary>
        /// Commands are created first, then the filter list. Selecting the default filter runs the
        /// setter against still-empty lists, and tracking stays off until the very end.
        /// </summary>
        private void Initialize(IInstallerDialogService dialogService, SettingsRepository settingsRepository)
        {
            this.shouldTrackLicenseTypeFilterUsage = false;

            this.PageName = "ProductsPage";
            this.ProductActionCommand = new DelegateCommand(this.DoProductAction);
            this.UpdateAllCommand = new DelegateCommand(this.UpdateAll);
            this.InstallAllCommand = new DelegateCommand(this.InstallAll);
            this.InstallAllPurchasedCommand = new DelegateCommand(this.InstallAllPurchased);
            this.InstallAllTrialCommand = new DelegateCommand(this.InstallAllTrial);
            this.InstallAllFreeCommand = new DelegateCommand(this.InstallAllFree);
            this.HideProductDropDownCommand = new DelegateCommand(this.HideProductDropDown);
            this.CancelAllCommand = new DelegateCommand(this.CancelAll);
            this.CommitCommand = new DelegateCommand(this.Commit);
            this.NavigateBackCommand = new DelegateCommand(this.NavigateBack);
            this.LicenseTypeFilters.Add(new LicenseTypeFilter(null));
            this.LicenseTypeFilters.Add(new LicenseTypeFilter(LicenseType.Trial));
            this.LicenseTypeFilters.Add(new LicenseTypeFilter(LicenseType.Purchase));
            this.LicenseTypeFilters.Add(new LicenseTypeFilter(LicenseType.Free));
            // The no-license entry makes License null, so the Install All button starts disabled.
            this.SelectedLicenseTypeFilter = this.LicenseTypeFilters[0];
            this.dialogService = dialogService;

            this.settingsRepository = settingsRepository;
            // After each settings save, every product recomputes its visible versions.
            this.settingsRepository.SettingsSaved += this.SettingsRepository_SettingsSaved;

            // Both resolvers are built while Products is still empty; the action resolver is given
            // a deferred LINQ query over Products rather than a list.
            this.productActionsDependenciesResolver =
                new DependencyResolver<ProductActionViewModel>(
                    this.Products.SelectMany(
                        pv =>
                            pv.Actions.Union(
                                pv.AllVersionsActions)));
            this.productViewModeldDependencyResolver =
                new DependencyResolver<ProductViewModel>(this.Products);

            this.shouldTrackLicenseTypeFilterUsage = true;
        }

        private void SettingsRepository_SettingsSaved(object sender, EventArgs e)
        {
            foreach (var product in this.Products)
            {
                product.ReInitializeVisibleVersions();
            }
        }

        /// <summary>
        /// Counterpart of SubscribeProducts; a null sequence is ignored.
        /// </summary>
        private void UnsubscribeProducts(IEnumerable<ProductViewModel> products)
        {
            if (products == null)
            {
                return;
            }

            foreach (var product in products)
            {
                product.StateChanged -= this.ProductStateChanged;
            }
        }

        /// <summary>
        /// Reinitialize calls this once for each new set, so each product has one
        /// ProductStateChanged handler attached.
        /// </summary>
        private void SubscribeProducts(IEnumerable<ProductViewModel> products)
        {
            if (products == null)
            {
                return;
            }

            foreach (var product in products)
            {
                product.StateChanged += this.ProductStateChanged;
            }
        }

        /// <summary>
        /// The Select is deferred, and each enumeration creates new view models; Reinitialize
        /// enumerates it only once.
        /// </summary>
        private IEnumerable<ProductViewModel> CreateProductViewModels(IEnumerable<ControlPanelItemModel> products)
        {
            return products.Select(p => new ProductViewModel(p));
        }

        /// <summary>
        /// The drop-down is closed first. Navigation to the preview page happens only when the
        /// consent check returns true for the latest versions of the products that should install.
        /// </summary>
        private void Commit(object param)
        {
            this.IsProductDropDownExpanded = false;

            if (
                PrerequisitesConsentChecker.CheckPrerequisitesConsent(
                    this.GetNotBlockedSelectedProducts()
                        .Select(p => p.Product.LatestVersion.ProductVersion)
                        .ToArray(),
                    this.dialogService))
            {
                this.Navigate(
                    new NavigationEventArgs(
                        NavigationAction.Preview));
            }
        }

        /// <summary>
        /// Opens the drop-down for the product passed as the command parameter.
        /// </summary>
        private void DoProductAction(object parameter)
        {
            this.SelectedProduct = parameter as ProductViewModel;
            this.SetProductDropDownExpanded(true);
        }

        private void SetProductDropDownExpanded(bool isExpanded)
        {
            this.IsProductDropDownExpanded = isExpanded;
        }

        private void HideProductDropDown(object param)
        {
            this.SetProductDropDownExpanded(false);
        }

        /// <summary>
        /// The parameter is the checkbox state as a bool?. True selects actions, false cancels
        /// them, and null or any non-bool does nothing; no metric is sent.
        /// </summary>
        private void UpdateAll(object parameter)
        {
            var shouldUpdate = parameter as bool?;
            if (shouldUpdate == true)
            {
                this.MassAction<ProductUpdateAction>();
            }
            else if (shouldUpdate == false)
            {
                this.MassCancelAction<ProductUpdateAction>();
            }
        }

        /// <summary>
        /// True selects highlighted install actions, and any other value cancels selected ones. The
        /// metric records the checked state together with the current license filter.
        /// </summary>
        private void InstallAll(object parameter)
        {
            var shouldInstall = parameter as bool?;

            if (shouldInstall == true)
            {
                this.MassAction<ProductInstallAction>();
            }
            else
            {
                this.MassCancelAction<ProductInstallAction>();
            }
            this.TrackInstallAllUsage(shouldInstall.Value);
        }

        /// <summary>
        /// Shared by the three per-license commands. The license string limits both selecting and
        /// cancelling to products whose License matches it, ignoring case.
        /// </summary>
        private void InstallAll(object parameter, string license)
        {
            bool? shouldInstall = parameter as bool?;
            if (shouldInstall == true)
            {
                this.MassAction<ProductInstallAction>(license);
            }
            else
            {
                this.MassCancelAction<ProductInstallAction>(license);
            }
            this.TrackPerLicenseInstallAllUsage(shouldInstall.Value, license);
        }

        private void InstallAllPurchased(object parameter)
        {
            this.InstallAll(parameter, ProductLicense.Purchased);
        }

        private void InstallAllTrial(object parameter)
        {
            this.InstallAll(parameter, ProductLicense.Trial);
        }

        private void InstallAllFree(object parameter)
        {
            this.InstallAll(parameter, ProductLicense.Free);
        }

        /// <summary>
        /// Walks MassActionProducts and skips any product that already has pending actions. When a
        /// license is given it keeps only that license; an empty string keeps every license. It
        /// then pairs each product with its actions and keeps highlighted actions whose Action is
        /// T. For example, with "Trial", a Trial product that has no pending action and a
        /// highlighted install action gets that action selected, while a Purchased product is left
        /// alone.
        /// </summary>
        private void MassAction<T>(string license = "")
        {
            // Ignore update for NPM products
            foreach (var action in this.MassActionProducts
                .Where(p => p.GetPendingActions().Count() == 0) // Check for pending actions. 
                                                                // The app cannot be updated to the latest version while an action is pending.
                .Where(p => string.IsNullOrEmpty(license) || p.License.Equals(license, StringComparison.InvariantCultureIgnoreCase))
                .SelectMany(p => p.Actions, (p, a) => new
                {
                    p,
                    a
                })
                .Where(a => (a.a.Action is T) && a.a.Highlighted)
                .Select(a => new
                {
                    Product = a.p,
                    Action = a.a
                }))
            {
                // Actions that match but are disabled stay as they are.
                if (action.Action.IsEnabled)
                {
                    action.Action.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Clears every selected T action in MassActionProducts, limited to the license when one is
        /// given. Unlike MassAction, it does not skip products with pending actions and does not
        /// require the action to be highlighted or enabled.
        /// </summary>
        private void MassCancelAction<T>(string license = "")
        {
            // Exlude NPM products
            foreach (var action in this.MassActionProducts
                .Where(p => string.IsNullOrEmpty(license) || p.License.Equals(license, StringComparison.InvariantCultureIgnoreCase))
                .SelectMany(p => p.Actions, (p, a) => new
                {
                    p,
                    a
                })
                .Where(p => p.a.Action is T && p.a.IsSelected)
                .Select(p => p.a))
            {
                action.IsSelected = false;
            }
        }

        /// <summary>
        /// Recomputes the mass checkbox states from the actual selections. A product counts for
        /// Update All when it has a highlighted update action, and Update All is checked when every
        /// such product has a selected update. For example, three such products with three selected
        /// gives true, two selected gives false, and none at all gives false because HasUpdates is
        /// false.
        /// </summary>
        private void UpdateMassActionsState()
        {
            var productsWithUpdate = this.MassActionProducts.Where(p => p.Actions.Any(x => x.Action is ProductUpdateAction && x.Highlighted))
                                                            .ToArray(); // Exlude NPM products

            this.HasUpdates = productsWithUpdate.Count() > 0;

            var selectedProductsWithUpdate = productsWithUpdate.Where(p => p.Actions.Any(vm => vm.Action is ProductUpdateAction && vm.IsSelected))
                                                               .ToArray();

            if (this.HasUpdates && productsWithUpdate.Count() == selectedProductsWithUpdate.Count())
            {
                this.UpdateAllChecked = true;
            }
            else
            {
                this.UpdateAllChecked = false;
            }

            // Counting installs also requires the action to be enabled, unlike the update count.
            // The selected check below, however, accepts any selected install action of that
            // product.
            var productsWithInstalls = this.MassActionProducts.Where(p => p.Actions.Any(vm => vm.Action is ProductInstallAction && vm.IsEnabled && vm.Highlighted))
                                                               .ToArray();  // Exlude NPM products

            this.HasInstalls = productsWithInstalls.Count() > 0;
            var selectedProductsWithInstalls = productsWithInstalls.Where(p => p.Actions.Any(vm => vm.Action is ProductInstallAction && vm.IsSelected))
                                                                   .ToArray();
            if (this.HasInstalls && productsWithInstalls.Count() == selectedProductsWithInstalls.Count())
            {
                this.InstallAllChecked = true;
            }
            else
            {
                this.InstallAllChecked = false;
            }

            // The same installable products feed the three per-license checked states.
            this.UpdateLicenseSpecificMassActions(productsWithInstalls);
        }

        /// <summary>
        /// Install All needs a specific license filter. With the no-license entry it stays disabled
        /// even when installs exist, and the per-license checkboxes are used instead.
        /// </summary>
        private void RefreshIsInstallAllButtonEnabled()
        {
            this.IsInstallAllButtonEnabled = this.HasInstalls && !this.IsProductDropDownExpanded && this.SelectedLicenseTypeFilter.License.HasValue;
        }

        private void RefreshIsUpdateAllButtonEnabled()
        {
            this.IsUpdateAllButtonEnabled = this.HasUpdates && !this.IsProductDropDownExpanded;
        }

        /// <summary>
        /// For example, if the filtered list holds installable Trial and Free products and Install
        /// All is disabled, the Trial and Free checkboxes are enabled and Purchased is not. The
        /// query is deferred and runs again in each of the three checks.
        /// </summary>
        private void RefreshLicenseMassActionsEnabled()
        {
            var productsWithInstalls = 
                this.MassActionProducts.Where(p => p.Actions
                    .Any(vm => vm.Action is ProductInstallAction && vm.IsEnabled && vm.Highlighted)); // Exclude NPM products
            this.InstallAllPurchasedCheckboxEnabled = this.CheckShouldEnableLicenseMassAction(ProductLicense.Purchased, productsWithInstalls);
            this.InstallAllTrialCheckboxEnabled = this.CheckShouldEnableLicenseMassAction(ProductLicense.Trial, productsWithInstalls);
            this.InstallAllFreeCheckboxEnabled = this.CheckShouldEnableLicenseMassAction(ProductLicense.Free, productsWithInstalls);
        }

        private bool CheckShouldEnableLicenseMassAction(string license, IEnumerable<ProductViewModel> productsWithInstalls)
        {
            return !this.IsInstallAllButtonEnabled && productsWithInstalls.Any(p => p.License.Equals(license, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Resolves action dependencies for the product that raised the event, recomputes
        /// HasPendingActions across all Products, then refreshes the mass states, which may change
        /// HasInstalls and the button states.
        /// </summary>
        private void ProductStateChanged(object sender, EventArgs e)
        {
            this.HandleProductActionsDependencies((ProductViewModel)sender);
            this.HasPendingActions = this.GetPendingActions().Count > 0;
            this.UpdateMassActionsState();
        }

        /// <summary>
        /// Both fields are readonly, so the same collection instances are cleared and refilled. A
        /// product that matches both filters goes into FilteredProducts, and also into
        /// MassActionProducts unless it is an NPM product. UpdateMassActionsState then brings the
        /// mass controls in line with the new subset.
        /// </summary>
        private void RefreshFilteredProducts()
        {
            this.FilteredProducts.Clear();
            this.MassActionProducts.Clear();
            LicenseType? selectedLicense = null;
            if (this.SelectedLicenseTypeFilter != null)
            {
                selectedLicense = this.SelectedLicenseTypeFilter.License;
            }

            ProductFamily? selectedProductFamily = null;
            if (this.SelectedProductFamilyFilter != null)
            {
                selectedProductFamily = this.SelectedProductFamilyFilter.ProductFamily;
            }

            foreach (var product in this.Products)
            {
                if (ProductMatchesFilter(product, selectedLicense, selectedProductFamily))
                {
                    this.FilteredProducts.Add(product);
                    if (product.IsNPMProduct == false)
                    {
                        this.MassActionProducts.Add(product);
                    }
                }
            }

            this.HasProducts = this.FilteredProducts.Count > 0;
            this.UpdateMassActionsState();
        }

        /// <summary>
        /// Each filter's Count is the number of Products matching its license and the current
        /// family, whatever license filter is selected. For example, 5 UI products (2 Trial, 3
        /// Purchase) with the UI family selected give 5, 2, 3 and 0 for the no-license, Trial,
        /// Purchase and Free entries.
        /// </summary>
        private void RefreshLicenseCounts()
        {
            ProductFamily? selectedProductFamily = null;
            if (this.SelectedProductFamilyFilter != null)
            {
                selectedProductFamily = this.SelectedProductFamilyFilter.ProductFamily;
            }

            foreach (var licenseTypeFilter in this.LicenseTypeFilters)
            {
                var type = licenseTypeFilter;
                licenseTypeFilter.Count =
                    this.Products.Count(p =>
                        ProductMatchesFilter(p, type.License, selectedProductFamily));
            }
        }

        /// <summary>
        /// Closes an open drop-down before navigating home.
        /// </summary>
        private void NavigateBack()
        {
            if (this.IsProductDropDownExpanded)
            {
                this.IsProductDropDownExpanded = false;
            }

            this.Navigate(
                new NavigationEventArgs(
                    NavigationAction.Home));
        }

        /// <summary>
        /// Every branch, including a null family, returns DefaultPurchaseUri.
        /// </summary>
        private string GetNoLicensedProductsAvailableLink(ProductFamily? productFamily)
        {
            if (productFamily.HasValue)
            {
                switch (productFamily.Value)
                {
                    case ProductFamily.UI:
                        return TelerikWebsiteLinks.Instance.DefaultPurchaseUri;
                    case ProductFamily.Reporting:
                        return TelerikWebsiteLinks.Instance.DefaultPurchaseUri;
                }
            }

            return TelerikWebsiteLinks.Instance.DefaultPurchaseUri;
        }

        /// <summary>
        /// The label is the link's host followed by one space. new Uri throws UriFormatException
        /// when the link is not an absolute URI.
        /// </summary>
        private string GetNoLicensedProductsAvailableLinkLabel(ProductFamily? productFamily)
        {
            var link = this.GetNoLicensedProductsAvailableLink(productFamily);
            return this.GetUriHost(link) + " ";
        }

        private string GetUriHost(string url)
        {
            var uri = new Uri(url);
            return uri.Host;
        }

        /// <summary>
        /// Resolves only the product's Actions, although the resolver was also given the
        /// AllVersionsActions.
        /// </summary>
        private void HandleProductActionsDependencies(ProductViewModel productViewModel)
        {
            foreach (var productActionViewModel in productViewModel.Actions)
            {
                this.productActionsDependenciesResolver.ResolveDependencies(
                    productActionViewModel);
            }
        }

        /// <summary>
        /// For each product in turn, product-level dependencies are resolved first, then its
        /// identical-installer dependencies.
        /// </summary>
        private void HandleProductDependencies()
        {
            foreach (var productViewModel in this.Products)
            {
                this.productViewModeldDependencyResolver.ResolveDependencies(
                    productViewModel);
                productViewModel.ResolveIdenticalInstallerDependencies();
            }
        }

        /// <summary>
        /// The license filter is sent as text from its nullable License.
        /// </summary>
        private void TrackInstallAllUsage(bool isChecked)
        {
            IDictionary<string,object> payload = PayloadFactory.GetInstallAllUsagePayload(isChecked, this.SelectedLicenseTypeFilter.License.ToString());
            this.trackingService.ReportMetricsAsync(InstallAllUsedMetric, payload);
        }

        private void TrackPerLicenseInstallAllUsage(bool isChecked, string license)
        {
            IDictionary<string, object> payload = PayloadFactory.GetInstallAllUsagePayload(isChecked, license);
            this.trackingService.ReportMetricsAsync(PerLicenseInstallAllUsedMetric, payload);
        }

        private void TrackLicenseTypeFilterUsage()
        {
            IDictionary<string, object> payload = 
                PayloadFactory.GetLicenseTypeFilterUsagePayload(this.SelectedLicenseTypeFilter.License.ToString());
            this.trackingService.ReportMetricsAsync(LicenseTypeFilterUsedMetric, payload);
        }

        /// <summary>
        /// Each of the three checked flags is recomputed independently from the same installable
        /// products.
        /// </summary>
        private void UpdateLicenseSpecificMassActions(IEnumerable<ProductViewModel> productsWithInstalls)
        {
            if (this.CheckShouldUpdateLicenseSpecificMassAction(ProductLicense.Purchased, productsWithInstalls))
            {
                this.InstallAllPurchasedChecked = true;
            }
            else
            {
                this.InstallAllPurchasedChecked = false;
            }

            if (this.CheckShouldUpdateLicenseSpecificMassAction(ProductLicense.Trial, productsWithInstalls))
            {
                this.InstallAllTrialChecked = true;
            }
            else
            {
                this.InstallAllTrialChecked = false;
            }

            if (this.CheckShouldUpdateLicenseSpecificMassAction(ProductLicense.Free, productsWithInstalls))
            {
                this.InstallAllFreeChecked = true;
            }
            else
            {
                this.InstallAllFreeChecked = false;
            }
        }

        /// <summary>
        /// For example, two installable Trial products that both have a selected install action
        /// give true for Trial; one unselected, or no Trial product at all, gives false. The
        /// non-short-circuit &amp; evaluates both operands.
        /// </summary>
        private bool CheckShouldUpdateLicenseSpecificMassAction(string license, IEnumerable<ProductViewModel> productsWithInstalls)
        {
            var licenseProducts = productsWithInstalls.Where(p => p.License.Equals(license, StringComparison.InvariantCultureIgnoreCase));
            var allSelected = licenseProducts.Any() && licenseProducts.All(p => p.Actions.Any(vm => vm.Action is ProductInstallAction && vm.IsSelected));
            
            return this.HasInstalls & allSelected;
        }
    }
}
