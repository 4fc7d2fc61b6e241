/*
 * Backs the control panel's products page. It holds one ProductViewModel per
 * ControlPanelItemModel, a subset of them filtered by license type and product family, and the
 * commands for mass install, mass update, commit, cancel and back. Reinitialize rebuilds the
 * product list, hooks each product's StateChanged event, and recomputes the license counts and the
 * filtered list. Refresh re-reads installation state and re-resolves dependencies; both methods
 * hold a lock that every instance shares. Each product state change re-resolves that product's
 * action dependencies and recomputes the pending-action and mass-checkbox state. Commit asks for
 * prerequisite consent before it navigates to the preview page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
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
using Telerik.CommonInstaller.ControlPanel.Navigation;

using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.UserSettings;

using Telerik.CommonInstaller.DataAccess.Events;

using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.DataStructures;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class ProductsPageViewModel : NavigationPageViewModel, IProductsPageViewModel
    {
        /// <summary>
        /// Uses a plain ObservableCollection for the filtered list with no dispatcher marshalling,
        /// and creates its own ControlPanelSettingsRepository.
        /// </summary>
        public ProductsPageViewModel(IInstallerDialogService dialogService)
        {
            // filteredProducts must be assigned before Initialize, because Initialize sets
            // SelectedLicenseTypeFilter, which clears and refills FilteredProducts.
            filteredProducts = new ObservableCollection<ProductViewModel>();

            Initialize(dialogService, new ControlPanelSettingsRepository());
        }

        /// <summary>
        /// Unity picks this constructor because of InjectionConstructor. The filtered list is bound
        /// to the given dispatcher through ThreadSafeObservableCollection.
        /// </summary>
        [InjectionConstructor]
        public ProductsPageViewModel(IInstallerDialogService dialogService, SettingsRepository settingsRepository, Dispatcher mainDispatcher)
        {
            filteredProducts = new ThreadSafeObservableCollection<ProductViewModel>(mainDispatcher);
            
            Initialize(dialogService, settingsRepository);
        }

        /// <summary>
        /// Replaces the whole product list with fresh view models built from the given models. It
        /// then recomputes the per-license counts and the filtered list, all under the shared
        /// SyncObject lock.
        /// </summary>
        public void Reinitialize(IList<ControlPanelItemModel> products)
        {
            lock (SyncObject)
            {
                // Unsubscribing must happen before Clear, while the old view models are still
                // reachable. Otherwise they would keep calling ProductStateChanged on this page
                // after they are removed.
                UnsubscribeProducts(Products);

                Products.Clear();

                foreach (var productViewModel in CreateProductViewModels(products))
                {
                    this.Products.Add(productViewModel);
                }

                // Subscribes only after every new view model is added, so state changes raised
                // during construction and adding are not handled.
                SubscribeProducts(Products);

                // License counts run before filtering. Both read the current
                // SelectedProductFamilyFilter, but counts cover all Products, not only the
                // filtered ones.
                RefreshLicenseCounts();

                RefreshFilteredProducts();
            }
        }

        /// <summary>
        /// Refreshes the installation state cache first, so every product's ReInitialize runs after
        /// the cache has been refreshed. Then it recomputes the mass-action checkboxes and resolves
        /// product-level dependencies for every product.
        /// </summary>
        public void Refresh()
        {
            lock (SyncObject)
            {
                InstallationStateCache.RefreshCache();

                foreach (var productViewModel in this.Products)
                {
                    productViewModel.ReInitialize();
                }

                UpdateMassActionsState();

                HandleProductDependencies();
            }

        }

        /// <summary>
        /// While navigation is pending, Cancel All and Commit are disabled; they are enabled again
        /// when it ends.
        /// </summary>
        public override void SetNavigationPending(bool navigationPending)
        {
            base.SetNavigationPending(navigationPending);

            CancelAllCommand.CanExecute = !navigationPending;
            CommitCommand.CanExecute = !navigationPending;
        }

        /// <summary>
        /// Flattens each product's pending actions into one list. It is empty when there are no
        /// products or nothing is pending.
        /// </summary>
        public IList<InstallActionBase> GetPendingActions()
        {
            return this.Products.SelectMany(p => p.GetPendingActions()).ToList();
        }

        /// <summary>
        /// Yields products whose ShouldInstall is true. The sequence is lazy, so it reflects the
        /// products at the time it is enumerated.
        /// </summary>
        public IEnumerable<ProductViewModel> GetNotBlockedSelectedProducts()
        {
            foreach (ProductViewModel product in this.Products)
            {
                if (product.ShouldInstall)
                {
                    yield return product;
                }
            }
        }

        public IEnumerable<ProductViewModel> GetBlockedProducts()
        {
            foreach (ProductViewModel product in this.Products)
            {
                if (product.HasBlockingIssues)
                {
                    yield return product;
                }
            }
        }

        public IEnumerable<ProductViewModel> GetInstalledProducts()
        {
            foreach (ProductViewModel product in this.Products)
            {
                if (product.IsInstalled)
                {
                    yield return product;
                }
            }
        }

        /// <summary>
        /// Concatenates each product's selections in Products order; the result is lazy.
        /// </summary>
        public IEnumerable<ProductSelection> GetProductsSelections()
        {
            return this.Products.SelectMany(p => p.GetProductSelections());
        }

        public void CancelAll()
        {
            foreach (var productViewModel in this.Products)
            {
                productViewModel.CancelAllActions();
            }
        }

        /// <summary>
        /// A null license or family means no restriction on that axis. For example, license Free
        /// with family null accepts a Free product of any family and rejects a Trial one, while
        /// null with null accepts everything.
        /// </summary>
        private static bool ProductMatchesFilter(ProductViewModel product, LicenseType? selectedLicense, ProductFamily? selectedProductFamily)
        {
            if (selectedLicense != null && product.Product.LicenseType != selectedLicense.Value)
            {
                return false;
            }

            if (selectedProductFamily != null)
            {
                return product.Product.ProductFamily == selectedProductFamily.Value;
            }
            
            return true;
        }

        /// <summary>
        /// Called once by each constructor. It wires every command, seeds the license filters and
        /// hooks the settings-saved event.
        /// </summary>
        private void Initialize(IInstallerDialogService dialogService, SettingsRepository settingsRepository)
        {
            PageName = "ProductsPage";
            ProductActionCommand = new DelegateCommand(DoProductAction);
            UpdateAllCommand = new DelegateCommand(UpdateAll);
            InstallAllCommand = new DelegateCommand(InstallAll);
            HideProductDropDownCommand = new DelegateCommand(HideProductDropDown);
            CancelAllCommand = new DelegateCommand(this.CancelAll);
            CommitCommand = new DelegateCommand(this.Commit);
            NavigateBackCommand = new DelegateCommand(NavigateBack);

            // The first filter has a null license, which means "all licenses". Selecting it as the
            // default runs RefreshFilteredProducts over the still empty Products, so HasProducts
            // stays false until Reinitialize.
            this.LicenseTypeFilters.Add(new LicenseTypeFilter(null));
            this.LicenseTypeFilters.Add(new LicenseTypeFilter(LicenseType.Purchase));
            this.LicenseTypeFilters.Add(new LicenseTypeFilter(LicenseType.Free));
            this.LicenseTypeFilters.Add(new LicenseTypeFilter(LicenseType.Trial));
            this.SelectedLicenseTypeFilter = this.LicenseTypeFilters[0];

            this.dialogService = dialogService;
            this.settingsRepository = settingsRepository;
            this.settingsRepository.SettingsSaved += SettingsRepository_SettingsSaved;

            // Products is still empty here. The queries passed are deferred LINQ over the same
            // Products instance that Reinitialize later clears and refills. Each product's Actions
            // and AllVersionsActions are merged with Union, which drops duplicates.
            productActionsDependenciesResolver = new DependencyResolver<ProductActionViewModel>(Products.SelectMany(pv => pv.Actions.Union(pv.AllVersionsActions)));
            productViewModeldDependencyResolver = new DependencyResolver<ProductViewModel>(Products);
        }

        /// <summary>
        /// After settings are saved, every product recomputes which versions it shows.
        /// </summary>
        private void SettingsRepository_SettingsSaved(object sender, EventArgs e)
        {
            foreach (var productViewModel in this.Products)
            {
                productViewModel.ReInitializeVisibleVersions();
            }
        }

        /// <summary>
        /// A null sequence is ignored. Removing a handler that was never added has no effect on a
        /// C# event.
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
        /// Deferred projection. Reinitialize enumerates it once, so each model yields exactly one
        /// new view model.
        /// </summary>
        private IEnumerable<ProductViewModel> CreateProductViewModels(IEnumerable<ControlPanelItemModel> products)
        {
            return products.Select(p => new ProductViewModel(p));
        }

        /// <summary>
        /// Closes the product drop-down, then collects the latest version of every product with
        /// ShouldInstall set. Navigation to Preview happens only when CheckPrerequisitesConsent
        /// returns true; otherwise the page stays as is.
        /// </summary>
        private void Commit(object param)
        {
            this.IsProductDropDownExpanded = false;
            ProductVersion[] blockedProductVersions = GetNotBlockedSelectedProducts().Select(p => p.Product.LatestVersion.ProductVersion).ToArray();
            if (PrerequisitesConsentChecker.CheckPrerequisitesConsent(blockedProductVersions, dialogService))
            {
                this.Navigate(new NavigationEventArgs(NavigationAction.Preview));
            }
        }

        private void DoProductAction(object parameter)
        {
            // A parameter that is not a ProductViewModel sets SelectedProduct to null, but the
            // drop-down still opens.
            this.SelectedProduct = parameter as ProductViewModel;
            SetProductDropDownExpanded(true);
        }

        private void SetProductDropDownExpanded(bool isExpanded)
        {
            this.IsProductDropDownExpanded = isExpanded;
        }

        private void HideProductDropDown(object param)
        {
            SetProductDropDownExpanded(false);
        }

        /// <summary>
        /// The parameter is the header checkbox state. True selects every eligible update, false
        /// deselects them, and null or a non-bool value does nothing.
        /// </summary>
        private void UpdateAll(object parameter)
        {
            bool? allChecked = parameter as bool?;
            if (allChecked == true)
            {
                MassAction<ProductUpdateAction>();
            }
            else if (allChecked == false)
            {
                MassCancelAction<ProductUpdateAction>();
            }
        }

        /// <summary>
        /// Same three-way handling as UpdateAll, applied to install actions.
        /// </summary>
        private void InstallAll(object parameter)
        {
            bool? allChecked = parameter as bool?;
            if (allChecked == true)
            {
                MassAction<ProductInstallAction>();
            }
            else if (allChecked == false)
            {
                MassCancelAction<ProductInstallAction>();
            }
        }

        /// <summary>
        /// Works only on filtered products that have no pending action, so a product that already
        /// has something queued keeps that choice. From those it takes the highlighted actions of
        /// type T and selects the ones that are enabled.
        /// </summary>
        private void MassAction<T>()
        {
            // Pairs each product with each of its actions. Filtering on type and Highlighted comes
            // before the IsEnabled check in the loop.
            var massUpdateActions = this.FilteredProducts.Where(p => p.GetPendingActions().Count() == 0).
                                                          SelectMany(p => p.Actions, (p, a) => new { p, a }).
                                                          Where(a => a.a.Action is T && a.a.Highlighted).
                                                          Select(a => new { product = a.p, action= a.a });

            foreach (var action in massUpdateActions)
            {
                if (action.action.IsEnabled)
                {
                    action.action.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Deselects every selected action of type T on the filtered products, whether or not the
        /// product has other pending actions. Each item here is an action view model.
        /// </summary>
        private void MassCancelAction<T>()
        {
            foreach (var productViewModel in this.FilteredProducts.SelectMany(p => p.Actions.Where(vm => vm.IsSelected && vm.Action is T)))
            {
                productViewModel.IsSelected = false;
            }
        }

        /// <summary>
        /// Recomputes HasUpdates, HasInstalls and the two header checkboxes from FilteredProducts
        /// only.
        /// </summary>
        private void UpdateMassActionsState()
        {
            // A product counts for updates when it has a highlighted update action.
            var allPrductsWithActions = this.FilteredProducts.Where(p => p.Actions.Any(x => x.Action is ProductUpdateAction && x.Highlighted)).ToArray();
            this.HasUpdates = allPrductsWithActions.Count() > 0;
            var products = allPrductsWithActions.Where(p => p.Actions.Any(vm => vm.Action is ProductUpdateAction && vm.IsSelected)).ToArray();
            // Update All is checked only when every such product has a selected update action.
            // With three candidates and two selected it is false, and with no candidates it is
            // always false.
            if (this.HasUpdates && allPrductsWithActions.Count() == products.Count())
            {
                this.UpdateAllChecked = true;
            }
            else
            {
                this.UpdateAllChecked = false;
            }

            // Install candidates must also be enabled, unlike update candidates. The selected
            // check that follows accepts any selected install action on the product.
            var allInstalls = this.FilteredProducts.Where(p => p.Actions.Any(vm => vm.Action is ProductInstallAction && vm.IsEnabled && vm.Highlighted)).ToArray();
            this.HasInstalls = allInstalls.Count() > 0;
            var installs = allInstalls.Where(p => p.Actions.Any(vm => vm.Action is ProductInstallAction && vm.IsSelected)).ToArray();
            if (this.HasInstalls && allInstalls.Count() == installs.Count())
            {
                this.InstallAllChecked = true;
            }
            else
            {
                this.InstallAllChecked = false;
            }
        }

        /// <summary>
        /// Both button-enabled flags are recomputed from the HasInstalls/HasUpdates setters and
        /// from the drop-down setter. A button stays disabled while the product drop-down is open.
        /// </summary>
        private void RefreshIsInstallAllButtonEnabled()
        {
            this.IsInstallAllButtonEnabled = this.HasInstalls && !this.IsProductDropDownExpanded;
        }

        private void RefreshIsUpdateAllButtonEnabled()
        {
            this.IsUpdateAllButtonEnabled = this.HasUpdates && !this.IsProductDropDownExpanded;
        }

        /// <summary>
        /// The sender must be a ProductViewModel, because SubscribeProducts attaches this handler
        /// only to those. Only the changed product's action dependencies are resolved, but pending
        /// actions are recounted across all products.
        /// </summary>
        private void ProductStateChanged(object sender, EventArgs e)
        {
            HandleProductActionsDependencies((ProductViewModel)sender);

            this.HasPendingActions = GetPendingActions().Count > 0;

            UpdateMassActionsState();
        }

        /// <summary>
        /// Rebuilds FilteredProducts in Products order from the current license and family
        /// selections; a null filter object means no restriction. It then sets HasProducts and
        /// recomputes the mass-action state, which depends on the filtered set.
        /// </summary>
        private void RefreshFilteredProducts()
        {
            FilteredProducts.Clear();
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

            foreach (ProductViewModel product in this.Products)
            {
                if (ProductMatchesFilter(product, selectedLicense, selectedProductFamily))
                {
                    this.FilteredProducts.Add(product);
                }
            }

            this.HasProducts = this.FilteredProducts.Count > 0;

            this.UpdateMassActionsState();
        }

        /// <summary>
        /// Sets each license filter's Count to the number of products in the selected family with
        /// that license. For example, a family of 5 products with 2 Free and 3 Trial gives all=5,
        /// Purchase=0, Free=2 and Trial=3.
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
                licenseTypeFilter.Count = this.Products.Count(p => ProductMatchesFilter(p, licenseTypeFilter.License, selectedProductFamily));
            }
        }

        /// <summary>
        /// Closes an open drop-down before navigating home, so the page does not come back with it
        /// expanded.
        /// </summary>
        private void NavigateBack()
        {
            if (this.IsProductDropDownExpanded)
            {
                this.IsProductDropDownExpanded = false;
            }

            this.Navigate(new NavigationEventArgs(NavigationAction.Home));
        }

        /// <summary>
        /// Every branch, including a null family, returns
        /// TelerikWebsiteLinks.Instance.DefaultPurchaseUri, so the result does not depend on the
        /// family.
        /// </summary>
        private string GetNoLicensedProductsAvailableLink(ProductFamily? productFamily)
        {
            if (productFamily != null )
            {
                switch (productFamily.Value)
                {
                    case ProductFamily.UI:
                        return TelerikWebsiteLinks.Instance.DefaultPurchaseUri;
                    case ProductFamily.Reporting:
                        return TelerikWebsiteLinks.Instance.DefaultPurchaseUri;
                    default:
                        return TelerikWebsiteLinks.Instance.DefaultPurchaseUri;
                }
            }
            return TelerikWebsiteLinks.Instance.DefaultPurchaseUri;
        }

        /// <summary>
        /// The label is the link's host name followed by a trailing space. A string that is not an
        /// absolute URI makes the Uri constructor throw UriFormatException.
        /// </summary>
        private string GetNoLicensedProductsAvailableLinkLabel(ProductFamily? productFamily)
        {
            string link = this.GetNoLicensedProductsAvailableLink(productFamily);
            return GetUriHost(link) + " ";
        }

        private string GetUriHost(string url)
        {
            Uri uri = new Uri(url);
            return uri.Host;
        }

        /// <summary>
        /// Runs the action resolver once for each action the product currently holds.
        /// </summary>
        private void HandleProductActionsDependencies(ProductViewModel productViewModel)
        {
            foreach (ProductActionViewModel productActionViewModel in productViewModel.Actions)
            {
                productActionsDependenciesResolver.ResolveDependencies(productActionViewModel);
            }
        }

        /// <summary>
        /// For each product, runs the shared product resolver first and then the product's own
        /// ResolveIdenticalInstallerDependencies.
        /// </summary>
        private void HandleProductDependencies()
        {
            foreach (ProductViewModel productViewModel in this.Products)
            {
                productViewModeldDependencyResolver.ResolveDependencies(productViewModel);
                productViewModel.ResolveIdenticalInstallerDependencies();
            }
        }

        /// <summary>
        /// Each setter below returns early when the value is unchanged, so bindings get no
        /// redundant PropertyChanged.
        /// </summary>
        public bool Busy
        {
            get { return this.busy; }
            set
            {
                if (this.busy == value)
                {
                    return;
                }

                this.busy = value;
                RaisePropertyChanged("Busy");
            }
        }

        /// <summary>
        /// Also notifies IsBottomBarExpanded, because that computed property reads this value.
        /// </summary>
        public bool HasPendingActions
        {
            get { return this.hasPendingActions; }
            set
            {
                if (this.hasPendingActions == value)
                {
                    return;
                }

                this.hasPendingActions = value;
                RaisePropertyChanged("HasPendingActions");
                RaisePropertyChanged("IsBottomBarExpanded");
            }
        }

        /// <summary>
        /// Recomputes both mass-button enabled flags before raising notifications, so the buttons
        /// disable while the drop-down is open. It also notifies IsBottomBarExpanded, which depends
        /// on this value.
        /// </summary>
        public bool IsProductDropDownExpanded
        {
            get { return this.isProductDropDownExpanded; }
            set
            {
                if (this.isProductDropDownExpanded == value)
                {
                    return;
                }

                this.isProductDropDownExpanded = value;

                RefreshIsInstallAllButtonEnabled();
                RefreshIsUpdateAllButtonEnabled();
                RaisePropertyChanged("IsProductDropDownExpanded");
                RaisePropertyChanged("IsBottomBarExpanded");
            }
        }

        /// <summary>
        /// Also notifies IsBottomBarExpanded, which reads this flag.
        /// </summary>
        public bool ShouldHideBottomBar
        {
            get { return this.shouldHideBottomBar; }
            set
            {
                if (this.shouldHideBottomBar == value)
                {
                    return;
                }

                this.shouldHideBottomBar = value;
                this.RaisePropertyChanged("IsBottomBarExpanded");
                RaisePropertyChanged("ShouldHideBottomBar");
            }
        }

        /// <summary>
        /// Has no backing field. It is true only when actions are pending, the drop-down is closed
        /// and the bar is not forced hidden. Its notifications come from those three setters.
        /// </summary>
        public bool IsBottomBarExpanded
        {
            get { return HasPendingActions && !IsProductDropDownExpanded && !ShouldHideBottomBar; }
        }

        public DelegateCommand CancelAllCommand { get; private set; }

        public DelegateCommand CommitCommand { get; private set; }

        /// <summary>
        /// Exposes the same collection instance that Reinitialize clears and refills, so bindings
        /// and the dependency resolver queries keep seeing it.
        /// </summary>
        public ObservableCollection<ProductViewModel> Products
        {
            get { return this.products; }
        }

        public ICommand ProductActionCommand { get; private set; }

        public ICommand HideProductDropDownCommand { get; private set; }

        public ProductViewModel SelectedProduct
        {
            get { return this.selectedProduct; }
            set
            {
                if (this.selectedProduct == value)
                {
                    return;
                }

                this.selectedProduct = value;
                RaisePropertyChanged("SelectedProduct");
            }
        }

        /// <summary>
        /// Refreshes the Update All button's enabled state along with its own notification.
        /// </summary>
        public bool HasUpdates
        {
            get { return this.hasUpdates; }
            set
            {
                if (this.hasUpdates == value)
                {
                    return;
                }

                this.hasUpdates = value;
                RefreshIsUpdateAllButtonEnabled();
                RaisePropertyChanged("HasUpdates");
            }
        }

        public bool HasProducts
        {
            get { return this.hasProducts; }
            set
            {
                if (this.hasProducts == value)
                {
                    return;
                }

                this.hasProducts = value;
                RaisePropertyChanged("HasProducts");
            }
        }

        public DelegateCommand UpdateAllCommand { get; private set; }

        public DelegateCommand InstallAllCommand { get; private set; }

        /// <summary>
        /// Refreshes the Install All button's enabled state along with its own notification.
        /// </summary>
        public bool HasInstalls
        {
            get { return this.hasInstalls; }
            set
            {
                if (this.hasInstalls == value)
                {
                    return;
                }

                this.hasInstalls = value;
                RefreshIsInstallAllButtonEnabled();
                RaisePropertyChanged("HasInstalls");
            }
        }

        public bool IsInstallAllButtonEnabled
        {
            get { return this.isInstallAllButtonEnabled; }
            set
            {
                if (this.isInstallAllButtonEnabled == value)
                {
                    return;
                }

                this.isInstallAllButtonEnabled = value;
                RaisePropertyChanged("IsInstallAllButtonEnabled");
            }
        }

        public bool IsUpdateAllButtonEnabled
        {
            get { return this.isUpdateAllButtonEnabled; }
            set
            {
                if (this.isUpdateAllButtonEnabled == value)
                {
                    return;
                }

                this.isUpdateAllButtonEnabled = value;
                RaisePropertyChanged("IsUpdateAllButtonEnabled");
            }
        }

        /// <summary>
        /// Set by UpdateMassActionsState to reflect whether every install candidate is selected; it
        /// does not itself select anything.
        /// </summary>
        public bool InstallAllChecked
        {
            get { return this.installAllCheched; }
            set
            {
                if (this.installAllCheched == value)
                {
                    return;
                }

                this.installAllCheched = value;
                RaisePropertyChanged("InstallAllChecked");
            }
        }

        public bool UpdateAllChecked
        {
            get { return this.updateAllCheched; }
            set
            {
                if (this.updateAllCheched == value)
                {
                    return;
                }

                this.updateAllCheched = value;
                RaisePropertyChanged("UpdateAllChecked");
            }
        }

        public IList<LicenseTypeFilter> LicenseTypeFilters
        {
            get { return this.licenseTypeFilters; }
        }

        /// <summary>
        /// Holds a subset of Products that is rebuilt on every filter change and on Reinitialize.
        /// Depending on the constructor, it is a plain or a dispatcher-bound collection.
        /// </summary>
        public ObservableCollection<ProductViewModel> FilteredProducts
        {
            get { return this.filteredProducts; }
        }

        /// <summary>
        /// Changing the license filter only refilters. License counts are left alone because they
        /// depend on the family, not the license.
        /// </summary>
        public LicenseTypeFilter SelectedLicenseTypeFilter
        {
            get { return this.selectedLicenseType; }
            set
            {
                if (this.selectedLicenseType == value)
                {
                    return;
                }

                this.selectedLicenseType = value;

                RefreshFilteredProducts();

                RaisePropertyChanged("SelectedLicenseTypeFilter");
            }
        }

        /// <summary>
        /// The link and label are updated only for a non-null family; setting null keeps the
        /// previous values. The field is assigned before the refresh calls because both read
        /// SelectedProductFamilyFilter.
        /// </summary>
        public ProductFamilyFilter SelectedProductFamilyFilter
        {
            get { return this.selectedProductFamilyFilter; }
            set
            {
                if (this.selectedProductFamilyFilter == value)
                {
                    return;
                }

                if (value != null)
                {
                    this.NoLicensedProductsAvailableLink = this.GetNoLicensedProductsAvailableLink(value.ProductFamily);
                    this.NoLicensedProductsAvailableLinkLabel = this.GetNoLicensedProductsAvailableLinkLabel(value.ProductFamily);
                }
                this.selectedProductFamilyFilter = value;

                RefreshFilteredProducts();
                // Counts are recomputed here because they are scoped to the selected family.
                RefreshLicenseCounts();
                RaisePropertyChanged("SelectedProductFamilyFilter");
            }
        }

        public string NoLicensedProductsAvailableLink
        {
            get { return this.noLicensedProductsAvailableLink; }
            
            set
            {
                if (this.noLicensedProductsAvailableLink == value)
                {
                    return;
                }
                
                this.noLicensedProductsAvailableLink = value;
                this.RaisePropertyChanged("NoLicensedProductsAvailableLink");
            }
        }

        public string NoLicensedProductsAvailableLinkLabel
        {
            get { return this.noLicensedProductsAvailableLinkLabel; }
            
            set
            {
                if (this.noLicensedProductsAvailableLinkLabel == value)
                {
                    return;
                }
                
                this.noLicensedProductsAvailableLinkLabel = value;
                this.RaisePropertyChanged("NoLicensedProductsAvailableLinkLabel");
            }
        }

        public ICommand NavigateBackCommand { get; private set; }

        private IInstallerDialogService dialogService;

        private SettingsRepository settingsRepository;

        private DependencyResolver<ProductActionViewModel> productActionsDependenciesResolver;

        private DependencyResolver<ProductViewModel> productViewModeldDependencyResolver;

        /// <summary>
        /// Fixed list of four filters filled in Initialize, with the all-licenses entry first.
        /// </summary>
        private readonly IList<LicenseTypeFilter> licenseTypeFilters = new List<LicenseTypeFilter>();

        private readonly ObservableCollection<ProductViewModel> products = new ObservableCollection<ProductViewModel>();

        private readonly ObservableCollection<ProductViewModel> filteredProducts;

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

        private string noLicensedProductsAvailableLink;

        private string noLicensedProductsAvailableLinkLabel;

        private ProductViewModel selectedProduct;

        private LicenseTypeFilter selectedLicenseType;

        private ProductFamilyFilter selectedProductFamilyFilter;

        /// <summary>
        /// Static, so every instance of this page model shares one lock for Reinitialize and
        /// Refresh.
        /// </summary>
        private static readonly object SyncObject = new object();
    }
}
