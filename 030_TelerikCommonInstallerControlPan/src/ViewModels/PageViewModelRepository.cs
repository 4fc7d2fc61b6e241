/*
 * Hands each control panel page its view model, chosen by the requested type. The product
 * catalogue, the products page model, the subscriptions and the subscriptions page model are
 * loaded lazily on first use and shared by every page served afterwards. Asking for the login page
 * clears all four, so the next signed-in session loads fresh data. The preview and installation
 * progress pages both take their pending actions from the products page model and throw when there
 * are none. The progress page also verifies access to the selected products before it is built.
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
using Telerik.CommonInstaller.Application.Notifications;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.Banners;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class PageViewModelRepository : PageViewModelRepositoryBase
    {
        private readonly IUnityContainer container;
        private ProductsPageViewModel productsPageViewModel;
        private SubscriptionsPageViewModel subscriptionsPageViewModel;

        // cached models
        private ProductCollection productCollection;
        /// <summary>
        /// Unlike the other caches, this model is never cleared on login, so the same instance is
        /// reinitialized across sessions.
        /// </summary>
        private ProductsPreviewPageViewModel previewPageViewModel;
        private IList<Subscription> subscriptions;

        public PageViewModelRepository(IUnityContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// Building the products page model reads ProductCollection, so the first access here also
        /// loads the catalogue.
        /// </summary>
        private ProductsPageViewModel ProductsPageViewModel
        {
            get
            {
                if (this.productsPageViewModel == null)
                {
                    this.InitializeProductsPageViewModel();
                }

                return this.productsPageViewModel;
            }
        }

        private SubscriptionsPageViewModel SubscriptionsPageViewModel
        {
            get
            {
                if (this.subscriptionsPageViewModel == null)
                {
                    // Reads Subscriptions, so the first access here also triggers the subscription
                    // fetch; the page keeps the list it received at that moment.
                    this.subscriptionsPageViewModel = new SubscriptionsPageViewModel(this.Subscriptions);
                }

                return this.subscriptionsPageViewModel;
            }
        }

        private ProductCollection ProductCollection
        {
            get
            {
                if (this.productCollection == null)
                {
                    this.InitializeProductCollection();
                }

                return this.productCollection;
            }
        }

        private IList<Subscription> Subscriptions
        {
            get
            {
                if (this.subscriptions == null)
                {
                    // The fetched list is cached even when empty; only a null result would be
                    // fetched again on the next access.
                    SubscriptionNotificationsChecker subscriptionNotificationsChecker = new SubscriptionNotificationsChecker(SubscriptionConstants.ControlPanelOffset);
                    this.subscriptions = subscriptionNotificationsChecker.GetSubscriptions();
                }

                return this.subscriptions;
            }
        }

        public override T GetViewModel<T>()
        {
            if (typeof (T) == typeof (LoginPageViewModel))
            {
                // Showing the login page drops cached catalogue and subscription state, so data
                // from the previous sign-in is never reused.
                this.InvalidateProductsAndSubscriptions();

                LoginCredential loginCredential = AuthenticationService.Instance.LoadLoginData();
                if (loginCredential != null)
                {
                    // A remembered hash gives a model built from the full credential, a saved
                    // email alone gives a model with that email prefilled, and no saved data gives
                    // an empty form.
                    if (loginCredential.IsHashRemembered)
                    {
                        return new LoginPageViewModel(loginCredential, AuthenticationService.Instance, this.container.Resolve<SelfUpdateProvider>()) as T;
                    }

                    var rememberMeLoginModel = new LoginPageViewModel(loginCredential.Email, AuthenticationService.Instance, this.container.Resolve<SelfUpdateProvider>());
                    return rememberMeLoginModel as T;
                }

                var loginModel = new LoginPageViewModel(AuthenticationService.Instance, this.container.Resolve<SelfUpdateProvider>());
                return loginModel as T;
            }

            if (typeof (T) == typeof (ProductsPreviewPageViewModel))
            {
                var previewModel = this.GetPreviewPageViewModel();
                return previewModel as T;
            }

            if (typeof (T) == typeof (InstallationProgressPageViewModel))
            {
                // Materialized once, because GetPendingProductActions may append the control
                // panel's own install action on each call.
                InstallActionBase[] pendingProductActions = this.GetPendingProductActions().ToArray();

                if (pendingProductActions.Count() == 0)
                {
                    string errorMessage = this.GetMissingActionsErrorMessage();
                    throw new InvalidOperationException(errorMessage);
                }

                // Runs after the empty check and before anything else is built, so any exception
                // it raises stops the page from being created.
                AccessVerificationService.Instance.VerifySelectedProductsAccess(this.ProductsPageViewModel.GetProductsSelections());

                ProductVersion[] productVersions = pendingProductActions.Select(p => p.Product).ToArray();
                var installationService = new InstallationService();
                BannerIterationInfo bannerIterationInfo = this.GetBannerIterationInfo(pendingProductActions.Select(p => p.Product));

                // A download is needed unless every action is an uninstall: [UninstallAction,
                // InstallAction] gives true, while [UninstallAllAction] gives false.
                bool shouldDownload = pendingProductActions.Any(a => !(a is UninstallAction) && !(a is UninstallAllAction));

                var installationProgressModel = new InstallationProgressPageViewModel(pendingProductActions, productVersions, installationService, bannerIterationInfo, new NavigationEventArgs(NavigationAction.Products), shouldDownload);
                // BuildUp injects container dependencies into the already constructed instance; it
                // must come before banner iteration starts.
                installationProgressModel = this.container.BuildUp(installationProgressModel);
                installationProgressModel.StartBannerIteration();

                return installationProgressModel as T;
            }

            if (typeof (T) == typeof (HomePageViewModel))
            {
                // A new home model on every call, but it shares the cached product items and
                // subscriptions with the other pages.
                return new HomePageViewModel(this.ProductsPageViewModel.Products, this.Subscriptions) as T;
            }

            if (typeof (T) == typeof (HomeOrProductsRedirectionPageViewModel))
            {
                return new HomeOrProductsRedirectionPageViewModel(this.ProductsPageViewModel.Products, this.Subscriptions) as T;
            }

            if (typeof (T) == typeof (SubscriptionsPageViewModel))
            {
                return this.SubscriptionsPageViewModel as T;
            }

            // Any type not handled above is rejected.
            throw new InvalidOperationException();
        }

        public override T GetViewModel<T>(object argument)
        {
            if (typeof (T) == typeof (ProductsPageViewModel))
            {
                // A boxed bool unboxes here, and any other argument becomes null: true refreshes
                // the catalogue, false returns the cached page unchanged, and otherwise the
                // argument must be a ProductFamilyFilter.
                var shouldRefreshFromArgument = argument as bool?;

                if (shouldRefreshFromArgument == true)
                {
                    this.RefreshProductsPageViewModel();
                }
                else if (shouldRefreshFromArgument == null)
                {
                    var family = argument as ProductFamilyFilter;
                    if (family == null)
                    {
                        // A null argument or one of an unexpected type ends up here.
                        throw new InvalidOperationException();
                    }

                    this.ProductsPageViewModel.SelectedProductFamilyFilter = family;
                }

                return this.ProductsPageViewModel as T;
            }

            throw new InvalidOperationException();
        }

        private void RefreshProductsPageViewModel()
        {
            // Saved first because the rebuild below replaces the page model, which would otherwise
            // lose the user's filter.
            ProductFamilyFilter selectedFilter = this.ProductsPageViewModel.SelectedProductFamilyFilter;
            string userRelatedId = ConfigurationManager.AppSettings["CurrentCollection"];
            // The session is started with the CurrentCollection app setting before the catalogue
            // is reloaded.
            SessionService.Instance.StartSession(userRelatedId);
            // Loading the collection first makes InitializeProductsPageViewModel use the new
            // catalogue through the ProductCollection getter.
            this.InitializeProductCollection();
            this.InitializeProductsPageViewModel();
            this.ProductsPageViewModel.Refresh();
            this.ProductsPageViewModel.SelectedProductFamilyFilter = selectedFilter;
        }

        private void InitializeProductCollection()
        {
            this.productCollection = ProductService.Instance.GetControlPanelProductCollection();
        }

        private void InitializeProductsPageViewModel()
        {
            var controlPanelItemModelFactory = new ControlPanelItemModelFactory();
            IList<ControlPanelItemModel> models = controlPanelItemModelFactory.GetControlPanelItemModels(this.ProductCollection);

            // Each initialization resolves a model from the container and fills it with items
            // built from the current catalogue.
            this.productsPageViewModel = this.container.Resolve<ProductsPageViewModel>();
            this.productsPageViewModel.Reinitialize(models);

            // The catalogue's AdditionalInfo and InstallUrls are registered as custom links again
            // on every initialization, including after a refresh.
            TelerikWebsiteLinks.Instance.AddCustomLinks(this.ProductCollection.AdditionalInfo);
            TelerikWebsiteLinks.Instance.AddCustomLinks(this.ProductCollection.InstallUrls);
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

            // The same guard as the progress page, so both pages report which selections produced
            // no actions.
            if (pendingActions.Count() == 0)
            {
                string errorMessage = this.GetMissingActionsErrorMessage();
                throw new InvalidOperationException(errorMessage);
            }

            var backEventArgs = new NavigationEventArgs(NavigationAction.Install);

            // The first visit constructs the model with a Back navigation, the Install navigation
            // and the catalogue's AdditionalInfo. Later visits pass only the new actions and the
            // Install navigation to Initialize and keep the rest.
            if (this.previewPageViewModel != null)
            {
                this.previewPageViewModel.Initialize(pendingActions, backEventArgs);
            }
            else
            {
                this.previewPageViewModel = new ProductsPreviewPageViewModel(
                    pendingActions,
                    new NavigationEventArgs(NavigationAction.Back),
                    backEventArgs,
                    this.ProductCollection.AdditionalInfo);
            }

            // BuildUp runs on every request, including when the cached instance is reused.
            return this.container.BuildUp(this.previewPageViewModel);
        }

        private IEnumerable<InstallActionBase> GetPendingProductActions()
        {
            IList<InstallActionBase> pendingActions = this.ProductsPageViewModel.GetPendingActions();
            // Also true for an empty list, so an empty result comes back without the control panel
            // action, and the callers then throw. For example, [UninstallAction] returns
            // unchanged, while [InstallAction] gets the control panel install action appended when
            // one is available.
            if (pendingActions.All(x => x is UninstallAction || x is UninstallAllAction))
            {
                return pendingActions;
            }

            InstallActionBase controlPanelInstallAction = UtilityProductService.GetControlPanelInstallAction();
            if (controlPanelInstallAction != null)
            {
                // Appends to the list obtained from the products page model rather than to a copy
                // made here.
                pendingActions.Add(controlPanelInstallAction);
            }

            return pendingActions;
        }

        private string GetMissingActionsErrorMessage()
        {
            // Builds text such as "No pending actions. Selected products: A 1.0, B 2.0" from the
            // distinct name and version pairs of the selected actions; the list part is empty when
            // nothing is selected.
            IEnumerable<ProductActionViewModel> selectedProductActions = this.ProductsPageViewModel.Products.SelectMany(p => p.Actions).Where(a => a.IsSelected);
            IEnumerable<string> products = selectedProductActions.Select(a => string.Format("{0} {1}", a.ProductName, a.ProductVersion)).Distinct();
            string productsList = string.Join(", ", products);
            string message = string.Format("No pending actions. Selected products: {0}", productsList);
            return message;
        }
    }
}
