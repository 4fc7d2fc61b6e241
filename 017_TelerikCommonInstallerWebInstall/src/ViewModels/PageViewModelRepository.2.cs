using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Events;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Banners;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.Navigation.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Privacy;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Views;
using Telerik.CommonInstaller.WebInstaller.Helpers;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    /// <summary>
    /// Hands out page view models, caching the authentication, selection and options pages so their
    /// state lasts across back and forward navigation.
    /// </summary>
    public class PageViewModelRepository : PageViewModelRepositoryBase
    {
        private const string QuickStartProductCodeSettingKey = "QuickStartProductCode";
        private const string InstallButtonText = "INSTALL";
        private const string NextButtonText = "NEXT";
        private readonly RuntimeServiceClient trackingService;
        private readonly HandledErrorMetricsReporter metricsReporter;
        private readonly IPrivacyAgreementConsentCollector privacyAgreementConsentCollector;
        private readonly VisualStudioWrapper visualStudioWrapper;
        private IList<InstallActionBase> productActions;
        private WebInstallerProductSelectionViewModel productsSelectionPageViewModel;
        private WebInstallerAuthenticationPageViewModel authenticationPageViewModel;
        private WebInstallerLoginOnlyAuthenticationPageViewModel loginOnlyAuthenticationPageViewModel;
        private InstallationProgressPageViewModel lastInstallationProgressPageViewModel;
        private ProductsOptionsPageViewModel optionsPageViewModel;

        public PageViewModelRepository(IUnityContainer container)
        {
            this.Container = container;
            this.trackingService = this.Container.Resolve<RuntimeServiceClient>();
            this.metricsReporter = this.Container.Resolve<HandledErrorMetricsReporter>();
            this.visualStudioWrapper = this.Container.Resolve<VisualStudioWrapper>();
            this.privacyAgreementConsentCollector = this.Container.Resolve<IPrivacyAgreementConsentCollector>();
        }

        public WebInstallerProductSelectionViewModel ProductsSelectionPageViewModel
        {
            get
            {
                // Resolved once and cached; if the registered IProductCodeService is not this
                // type, the cast yields null and is resolved again on the next access.
                if (this.productsSelectionPageViewModel == null)
                {
                    this.productsSelectionPageViewModel = this.Container.Resolve<IProductCodeService>() as WebInstallerProductSelectionViewModel;
                }

                return this.productsSelectionPageViewModel;
            }
        }

        protected IUnityContainer Container { get; private set; }

        /// <summary>
        /// Each supported page type has its own branch; any other type, or a summary request before
        /// an installation page exists, ends in InvalidOperationException.
        /// </summary>
        public override T GetViewModel<T>()
        {
            if (typeof(T) == typeof(WebInstallerAuthenticationPageViewModel))
            {
                if (this.authenticationPageViewModel == null)
                {
                    this.authenticationPageViewModel = this.Container.Resolve<WebInstallerAuthenticationPageViewModel>();
                }
                return this.authenticationPageViewModel as T;
            }
            else if (typeof(T) == typeof(WebInstallerLoginOnlyAuthenticationPageViewModel))
            {
                if (this.loginOnlyAuthenticationPageViewModel == null)
                {
                    this.loginOnlyAuthenticationPageViewModel = this.Container.Resolve<WebInstallerLoginOnlyAuthenticationPageViewModel>();
                }
                return this.loginOnlyAuthenticationPageViewModel as T;
            }
            else if (typeof(T) == typeof(WebInstallerProductSelectionViewModel))
            {
                // Going back to selection detaches the options page handler, so a
                // StartInstallation raised later from that page no longer collects consent here.
                if (this.optionsPageViewModel != null)
                {
                    this.optionsPageViewModel.Navigated -= this.NavigationPageViewModel_Navigated;
                }
                return this.ProductsSelectionPageViewModel as T;
            }
            else if (typeof(T) == typeof(SummaryPageViewModel) && this.lastInstallationProgressPageViewModel != null)
            {
                ProductQuickStartLinkAction productQuickStartLinkAction = this.GetQuickStartLinkAction();
                ProductCollection productCollection = this.Container.Resolve<ProductCollection>();
                SummaryPageViewModel summaryPageViewModel;

                // An empty summary means nothing ran, so every not-blocked selected product is
                // reported as cancelled instead.
                if (this.lastInstallationProgressPageViewModel.InstallationSummary.ActionSummaries.Count > 0)
                {
                    summaryPageViewModel = new SummaryPageViewModel(this.lastInstallationProgressPageViewModel.InstallationSummary, productQuickStartLinkAction, this.visualStudioWrapper, productCollection.AdditionalInfo);
                }
                else
                {
                    summaryPageViewModel = new SummaryPageViewModel(GetProductsCanceledBeforeStartingInstallationSummary(),
                                                                    productQuickStartLinkAction, this.visualStudioWrapper, productCollection.AdditionalInfo);
                }

                // BuildUp injects container dependencies into a view model created with new.
                return this.Container.BuildUp(summaryPageViewModel) as T;
            }
            else if (this.CheckIsProductsOptionsPageViewModel(typeof(T)))
            {
                // Pending actions are refreshed from the current selection on every visit, so
                // later steps see the latest choices.
                this.InitializeProductActions();

                return this.GetOptionsPageViewModel() as T;
            }
            else if (this.CheckIsInstallationProgressPageViewModel(typeof(T)))
            {
                // Access is checked against the current selections before any installation view
                // model is created.
                var selections = this.productsSelectionPageViewModel.GetProductsSelections();
                AccessVerificationService.Instance.VerifySelectedProductsAccess(selections);

                var service = new InstallationService();
                // Uses the actions captured on the last options page visit, so that page must come
                // first or productActions is still null.
                var productsVersions = this.productActions.Select(pa => pa.Product);
                var bannerInfo = this.GetBannerIterationInfo(productsVersions);
                this.lastInstallationProgressPageViewModel =
                    this.CreateInstallationPageViewModel(this.productActions,
                                                         service,
                                                         bannerInfo,
                                                         new NavigationEventArgs(NavigationAction.InstallationCompleted),
                                                         true);
                // Banner iteration starts here, before the page is returned.
                this.lastInstallationProgressPageViewModel.StartBannerIteration();

                return this.lastInstallationProgressPageViewModel as T;
            }

            // Reached for unsupported page types.
            throw new InvalidOperationException();
        }

        protected virtual bool CheckIsInstallationProgressPageViewModel(Type type)
        {
            return type == typeof(InstallationProgressPageViewModel);
        }

        protected virtual InstallationProgressPageViewModel CreateInstallationPageViewModel(IList<InstallActionBase> productActions,
                                                                                            InstallationService installationService,
                                                                                            BannerIterationInfo bannerInfo,
                                                                                            NavigationEventArgsBase nextStep,
                                                                                            bool showDownloadProgress)
        {
            InstallationProgressPageViewModel installationProgressPageViewModel =
                new InstallationProgressPageViewModel(productActions, installationService, bannerInfo, nextStep, showDownloadProgress);
            return this.Container.BuildUp(installationProgressPageViewModel);
        }

        protected virtual bool CheckIsProductsOptionsPageViewModel(Type type)
        {
            return type == typeof(ProductsOptionsPageViewModel);
        }

        /// <summary>
        /// A cached page is reinitialized with the fresh actions instead of being rebuilt, keeping
        /// its bindings and subscriptions.
        /// </summary>
        private ProductsOptionsPageViewModel GetOptionsPageViewModel()
        {
            if (this.optionsPageViewModel != null)
            {
                this.optionsPageViewModel.Initialize(this.productActions);
            }
            else
            {
                this.optionsPageViewModel = this.CreateProductsOptionsPageViewModel();
            }

            return this.Container.BuildUp(this.optionsPageViewModel);
        }

        private ProductsOptionsPageViewModel CreateProductsOptionsPageViewModel()
        {
            ProductCollection productCollection = this.Container.Resolve<ProductCollection>();
            string customizationText = GetCustomizationText(productCollection);
            return new ProductsOptionsPageViewModel(this.productActions,
                                                    new NavigationEventArgs(NavigationAction.GoBackOnOptionsPage),
                                                    new NavigationEventArgs(NavigationAction.GoForwardFromOptionsPage),
                                                    NextButtonText,
                                                    customizationText, productCollection.AdditionalInfo);
        }

        /// <summary>
        /// Falls back to the default text when the additional info lookup throws, for example when
        /// the key is absent.
        /// </summary>
        private string GetCustomizationText(ProductCollection productCollection)
        {
            string defaultResult = "Total size estimates of selected products and features";
            try
            {
                return productCollection.AdditionalInfo["ProductOptionsPageCustomizationText"];
            }
            catch
            {
                return defaultResult;
            }
        }

        private void InitializeProductActions()
        {
            this.productActions = this.ProductsSelectionPageViewModel.GetPendingProductActions();

            // At least one pending action is required; with none, the options and installation
            // pages cannot be built.
            if (this.productActions.Count() == 0)
            {
                throw new InvalidOperationException("No pending actions.");
            }
        }

        private void NavigationPageViewModel_Navigated(object sender, NavigationEventArgsBase e)
        {
            // Consent is collected only when the action is StartInstallation.
            if (e is NavigationEventArgs &&
                ((NavigationEventArgs)e).Action == NavigationAction.StartInstallation)
            {
                this.privacyAgreementConsentCollector.CollectConsent(AuthenticationService.Instance.CurrentAccessToken);
            }
        }

        /// <summary>
        /// Returns null when no action matches the configured product code or the helper finds no
        /// link; SingleOrDefault throws if two actions share that code.
        /// </summary>
        private ProductQuickStartLinkAction GetQuickStartLinkAction()
        {
            string quickStartProductCode = ConfigurationManager.AppSettings[QuickStartProductCodeSettingKey];
            InstallActionBase productSummary = this.productActions
                .SingleOrDefault(a => a.Product.Code == quickStartProductCode);

            if (productSummary == null)
                return null;

            QuickStartLink quickStartLink = new QuickStartLinkHelper().GetQuickStartLink(productSummary.Product);

            if (quickStartLink != null)
            {
                return new ProductQuickStartLinkAction(productSummary.Product, quickStartLink.LinkTitle, quickStartLink.LinkPath);
            }
            else
            {
                return null;
            }
        }

        private InstallationSummary GetProductsCanceledBeforeStartingInstallationSummary()
        {
            InstallationSummary installationSummary = new InstallationSummary();
            // Blocked products are left out, since they could never have been installed.
            ProductVersion[] products = ProductsSelectionPageViewModel.ProductsSelector.GetNotBlockedSelectedProducts().Select(p => p.Product).ToArray();

            foreach (var product in products)
            {
                installationSummary.Add(new ActionSummary(product, FinishState.Cancelled, null, ActionSummary.ActionType.Install));
            }

            return installationSummary;
        }

        private void TrackAutomaticLogin()
        {
            this.trackingService.LogUserAuthenticationAsync("Login");
        }
    }
}
