/*
 * Creates the view model for each navigation page from the requested type. The product collection,
 * the products page view model, the subscriptions and the subscriptions page are loaded lazily and
 * cached. Asking for the login page clears those caches, so the next user's data is loaded fresh.
 * The preview and installation pages take their pending actions from the products page and add the
 * utility install action unless every action is an uninstall. An overload that takes an argument
 * either refreshes the products page or applies a product-family filter to it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.NuGet;
using Telerik.CommonInstaller.Application.Notifications;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Config;
using Telerik.CommonInstaller.DataAccess.Events;
using Telerik.CommonInstaller.InstallerUIBase.Banners;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class PageViewModelRepository : PageViewModelRepositoryBase
    {
        /// <summary>
        /// Used to resolve view models and to inject dependencies into instances built here.
        /// </summary>
        private readonly IUnityContainer container;
        private readonly IInstallerWorkflowDetector installerWorkflowDetector;
        /// <summary>
        /// In these cache fields null means not loaded yet; the properties below fill them on first
        /// read, and InvalidateProductsAndSubscriptions sets them back to null.
        /// </summary>
        private IProductsPageViewModel productsPageViewModel;
        private SubscriptionsPageViewModel subscriptionsPageViewModel;
        private ProductCollection productCollection;
        /// <summary>
        /// InvalidateProductsAndSubscriptions does not clear this field, so once created the
        /// preview instance lasts for the lifetime of this repository.
        /// </summary>
        private ProductsPreviewPageViewModel previewPageViewModel;
        private IList<Subscription> subscriptions;

        public PageViewModelRepository(IUnityContainer container) : this(container, new InstallerWorkflowDetector())
        {

        }

        public PageViewModelRepository(IUnityContainer container, IInstallerWorkflowDetector installerWorkflowDetector)
        {
            this.container = container;
            this.installerWorkflowDetector = installerWorkflowDetector;
        }

        /// <summary>
        /// InitializeProductsPageViewModel reads ProductCollection, so the first read here can load
        /// the product collection as well.
        /// </summary>
        private IProductsPageViewModel ProductsPageViewModel
        {
            get
            {
                if (productsPageViewModel == null)
                {
                    InitializeProductsPageViewModel();
                }

                return productsPageViewModel;
            }
        }

        private SubscriptionsPageViewModel SubscriptionsPageViewModel
        {
            get
            {
                if (subscriptionsPageViewModel == null)
                {
                    subscriptionsPageViewModel = new SubscriptionsPageViewModel(this.Subscriptions);
                }

                return subscriptionsPageViewModel;
            }
        }

        private ProductCollection ProductCollection
        {
            get
            {
                if (productCollection == null)
                {
                    InitializeProductCollection();
                }

                return productCollection;
            }
        }

        /// <summary>
        /// Fetched once for each cache lifetime, using the Control Panel notification offset.
        /// </summary>
        private IList<Subscription> Subscriptions
        {
            get
            {
                if (subscriptions == null)
                {
                    var notificationsChecker = new SubscriptionNotificationsChecker(SubscriptionConstants.ControlPanelOffset);
                    subscriptions = notificationsChecker.GetSubscriptions();
                }

                return subscriptions;
            }
        }

        /// <summary>
        /// Matching is by exact type equality, so a subtype of a listed type is not matched and any
        /// unlisted type throws.
        /// </summary>
        public override T GetViewModel<T>()
        {
            if (typeof(T) == typeof(LoginPageViewModel))
            {
                // The caches are cleared before login so that pages built after a new login reload
                // their products and subscriptions.
                this.InvalidateProductsAndSubscriptions();

                // A credential with a remembered hash is passed whole; a credential without one
                // passes only its email; with no stored credential the blank constructor is used.
                LoginCredential loginCredential = AuthenticationService.Instance.LoadLoginData();

                if (loginCredential != null)
                {
                    if (loginCredential.IsHashRemembered)
                    {
                       return new LoginPageViewModel(loginCredential, AuthenticationService.Instance, this.container.Resolve<SelfUpdateProvider>(),
                           this.container.Resolve<NuGetConfigurationOperator>(), this.container.Resolve<INuGetConfigMigrationOperator>(),
                           RuntimeServiceClient.Instance, this.container.Resolve<SettingsRepository>()) as T;
                    }
                    return new LoginPageViewModel(loginCredential.Email, AuthenticationService.Instance, this.container.Resolve<SelfUpdateProvider>(),
                        this.container.Resolve<NuGetConfigurationOperator>(), this.container.Resolve<INuGetConfigMigrationOperator>(),
                        RuntimeServiceClient.Instance, this.container.Resolve<SettingsRepository>()) as T;
                }

                return new LoginPageViewModel(AuthenticationService.Instance, this.container.Resolve<SelfUpdateProvider>(),
                    this.container.Resolve<NuGetConfigurationOperator>(), this.container.Resolve<INuGetConfigMigrationOperator>(),
                    RuntimeServiceClient.Instance, this.container.Resolve<SettingsRepository>()) as T;
            }

            if (typeof(T) == typeof(ProductsPreviewPageViewModel))
            {
                return this.GetPreviewPageViewModel() as T;
            }

            if (typeof(T) == typeof(InstallationProgressPageViewModel))
            {
                // Materialized once because the array is enumerated several times below and
                // because GetPendingProductActions may append to the list.
                var pendingActions = this.GetPendingProductActions().ToArray();

                // An empty action list cannot start an installation, so the method throws with a
                // message naming the selected products.
                if (pendingActions.Count() == 0)
                {
                    throw new InvalidOperationException(GetMissingActionsErrorMessage());
                }
                
                // Access to the selected products is checked before any installation view model is
                // created.
                var selections = this.ProductsPageViewModel.GetProductsSelections();
                AccessVerificationService.Instance.VerifySelectedProductsAccess(selections);

                var products = pendingActions.Select(p => p.Product).ToArray();

                InstallationService installationService = new InstallationService();
                var productVersions = pendingActions.Select(pa => pa.Product);
                BannerIterationInfo bannerIterationInfo = this.GetBannerIterationInfo(productVersions);
                // Download progress is shown unless every pending action is an uninstall; one install
                // or update among them is enough to show it.
                bool showDownloadProgress = pendingActions.Any(a => !(a is UninstallAction || a is UninstallAllAction));
                var installationProgress = new InstallationProgressPageViewModel(pendingActions, 
                    products, 
                    installationService, 
                    bannerIterationInfo, 
                    new NavigationEventArgs(NavigationAction.Products),
                    showDownloadProgress);
                // BuildUp fills the instance's injected members, and banner iteration is started
                // only after that.
                installationProgress = container.BuildUp<InstallationProgressPageViewModel>(installationProgress);
                installationProgress.StartBannerIteration();

                return installationProgress as T;
            }

            if (typeof(T) == typeof(HomePageViewModel))
            {
                // The home page and the redirection page both share the cached products and
                // subscriptions.
                return new HomePageViewModel(this.ProductsPageViewModel.Products, this.Subscriptions) as T;
            }

            if (typeof(T) == typeof(HomeOrProductsRedirectionPageViewModel))
            {
                return new HomeOrProductsRedirectionPageViewModel(this.ProductsPageViewModel.Products, this.Subscriptions) as T;
            }

            if (typeof(T) == typeof(SubscriptionsPageViewModel))
            {
                return this.SubscriptionsPageViewModel as T;
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// The argument selects the behaviour. true refreshes the data, and false leaves it as is
        /// and returns the cached instance. A value that is not a bool must be a
        /// ProductFamilyFilter. For example, null becomes a bool? without a value, then fails the
        /// filter cast and throws. The `as T` cast returns null if the cached instance is not a T.
        /// </summary>
        public override T GetViewModel<T>(object argument)
        {
            if (typeof(T) == typeof(ProductsPageViewModel) || typeof(T) == typeof(ProductsPageWithPerLicenseInstallMassActionsViewModel))
            {
                bool? refreshProductsData = argument as bool?;
                if (refreshProductsData == true)
                {
                    this.RefreshProductsPageViewModel();
                }
                else if(!refreshProductsData.HasValue)
                {
                    ProductFamilyFilter productFamilyFilter = argument as ProductFamilyFilter;
                    if (productFamilyFilter == null)
                    {
                        throw new InvalidOperationException();
                    }

                    this.ProductsPageViewModel.SelectedProductFamilyFilter = productFamilyFilter;
                }

                return this.ProductsPageViewModel as T;
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// The filter is saved first because the page view model is replaced by a new instance. The
        /// collection has to be reloaded before the page view model, which reads it. The filter is
        /// then applied again to the new instance.
        /// </summary>
        private void RefreshProductsPageViewModel()
        {
            var filter = this.ProductsPageViewModel.SelectedProductFamilyFilter;

            string currentCollection = ConfigurationManager.AppSettings["CurrentCollection"];
            SessionService.Instance.StartSession(currentCollection);

            this.InitializeProductCollection();
            this.InitializeProductsPageViewModel();
            this.ProductsPageViewModel.Refresh();
            this.ProductsPageViewModel.SelectedProductFamilyFilter = filter;
        }

        private void InitializeProductCollection()
        {
            this.productCollection = ProductService.Instance.GetControlPanelProductCollection();
        }

        /// <summary>
        /// Builds item models from the product collection, resolves the page view model for the
        /// current workflow, and registers the collection's additional-info and install URLs as
        /// custom links.
        /// </summary>
        private void InitializeProductsPageViewModel()
        {
            var itemModelFactory = new ControlPanelItemModelFactory();
            var controlPanelItemModels = itemModelFactory.GetControlPanelItemModels(this.ProductCollection);

            this.productsPageViewModel = GetProductsPageViewModel();
            this.productsPageViewModel.Reinitialize(controlPanelItemModels);

            TelerikWebsiteLinks.Instance.AddCustomLinks(this.ProductCollection.AdditionalInfo);
            TelerikWebsiteLinks.Instance.AddCustomLinks(this.ProductCollection.InstallUrls);
        }

        /// <summary>
        /// Only a non-empty workflow equal to "PerLicenseInstallMassActions", ignoring case,
        /// selects the mass-actions page. A null, empty or different value gives the standard page.
        /// </summary>
        private IProductsPageViewModel GetProductsPageViewModel()
        {
            string workflow = this.installerWorkflowDetector.GetABTestWorkflow();

            IProductsPageViewModel viewModel = null;
            if (!string.IsNullOrEmpty(workflow) && workflow.Equals("PerLicenseInstallMassActions", StringComparison.InvariantCultureIgnoreCase))
            {
                viewModel = container.Resolve<ProductsPageWithPerLicenseInstallMassActionsViewModel>();
            }
            else
            {
                viewModel = container.Resolve<ProductsPageViewModel>();
            }

            return viewModel;
        }

        private void InvalidateProductsAndSubscriptions()
        {
            this.productCollection = null;
            this.productsPageViewModel = null;
            this.subscriptions = null;
            this.subscriptionsPageViewModel = null;
        }

        private ProductsPreviewPageViewModel GetPreviewPageViewModel()
        {
            InstallActionBase[] pendingActions = this.GetPendingProductActions().ToArray();
            if (pendingActions.Count() == 0)
            {
                throw new InvalidOperationException(GetMissingActionsErrorMessage());
            }

            var nextStep = new NavigationEventArgs(NavigationAction.Install);

            // A reused instance gets only the new actions and next step; its previous step and
            // additional info stay as they were when it was created.
            if (this.previewPageViewModel != null)
            {
                // This is done to preserve the previews state.
                this.previewPageViewModel.Initialize(pendingActions, nextStep);
            }
            else
            {
                var previousStep = new NavigationEventArgs(NavigationAction.Back);

                this.previewPageViewModel = new ProductsPreviewPageViewModel(pendingActions, previousStep, nextStep, this.ProductCollection.AdditionalInfo);
            }

            return container.BuildUp<ProductsPreviewPageViewModel>(this.previewPageViewModel);
        }

        /// <summary>
        /// The utility install action is appended only when at least one action is not an
        /// uninstall. An empty list satisfies All, so it is returned unchanged without the utility
        /// action, and both callers then throw.
        /// </summary>
        private IEnumerable<InstallActionBase> GetPendingProductActions()
        {
            var actions = this.ProductsPageViewModel.GetPendingActions();
            if (actions.All(x => x is UninstallAction || x is UninstallAllAction))
            {
                return actions;
            }

            InstallActionBase utilityAction = UtilityProductService.GetControlPanelInstallAction();
            if (utilityAction != null)
            {
                actions.Add(utilityAction);
            }

            return actions;
        }

        /// <summary>
        /// Example: if two selected actions both belong to product "A" at version "1.0", Distinct
        /// leaves one entry and the message ends with "Selected products: A 1.0".
        /// </summary>
        private string GetMissingActionsErrorMessage()
        {
            var selectedActions = this.ProductsPageViewModel.Products
                .SelectMany(p => p.Actions)
                .Where(a => a.IsSelected)
                .Select(a => string.Format("{0} {1}", a.ProductName, a.ProductVersion))
                .Distinct();

            string selectedActionsString = string.Join(", ", selectedActions);
            return string.Format("No pending actions. Selected products: {0}", selectedActionsString);
        }
    }
}
