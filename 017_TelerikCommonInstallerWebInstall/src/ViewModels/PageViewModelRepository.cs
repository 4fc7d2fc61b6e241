/*
 * Hands each wizard page its view model and creates each one through the Unity container. The
 * authentication, login-only and product selection models are created once and then reused. Asking
 * for the options page loads the pending actions from the selection page into productActions, and
 * the progress page, the quick-start link and the summary all read that list afterwards. The
 * progress model that was created last is kept so that the summary can show its results. When that
 * model recorded no results, the summary lists the selected products as cancelled instead.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Events;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Banners;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.Privacy;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Navigation;
using Telerik.CommonInstaller.WebInstaller.Helpers;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public class PageViewModelRepository : PageViewModelRepositoryBase
    {
        /// <summary>
        /// This is the appSettings key whose value names the product that gets a quick-start link
        /// on the summary page.
        /// </summary>
        private const string QuickStartProductCodeSettingKey = "QuickStartProductCode";
        private const string InstallButtonText = "INSTALL";
        private const string NextButtonText = "NEXT";

        private readonly RuntimeServiceClient trackingService;
        private readonly HandledErrorMetricsReporter metricsReporter;
        private readonly IPrivacyAgreementConsentCollector privacyAgreementConsentCollector;
        private readonly VisualStudioWrapper visualStudioWrapper;

        /// <summary>
        /// Replaced each time the options page is requested, and read by the progress page, the
        /// summary and the quick-start lookup.
        /// </summary>
        private IList<InstallActionBase> productActions;
        private WebInstallerProductSelectionViewModel productsSelectionPageViewModel;
        private WebInstallerAuthenticationPageViewModel authenticationPageViewModel;
        private WebInstallerLoginOnlyAuthenticationPageViewModel loginOnlyAuthenticationPageViewModel;
        /// <summary>
        /// The summary branch is taken only once this has been set by a progress page request.
        /// </summary>
        private InstallationProgressPageViewModel lastInstallationProgressPageViewModel;
        private ProductsOptionsPageViewModel optionsPageViewModel;

        /// <summary>
        /// Every service is resolved at construction and held for the life of the repository.
        /// </summary>
        public PageViewModelRepository(Microsoft.Practices.Unity.IUnityContainer container)
        {
            Container = container;
            this.trackingService = container.Resolve<RuntimeServiceClient>();
            this.metricsReporter = container.Resolve<HandledErrorMetricsReporter>();
            this.visualStudioWrapper = container.Resolve<VisualStudioWrapper>();
            this.privacyAgreementConsentCollector = container.Resolve<IPrivacyAgreementConsentCollector>();
        }

        /// <summary>
        /// Resolved through the IProductCodeService registration on first use and then cached, so
        /// every caller shares one selection model.
        /// </summary>
        public WebInstallerProductSelectionViewModel ProductsSelectionPageViewModel
        {
            get
            {
                if (this.productsSelectionPageViewModel == null)
                {
                    this.productsSelectionPageViewModel = this.Container.Resolve<IProductCodeService>() as WebInstallerProductSelectionViewModel;
                }

                return this.productsSelectionPageViewModel;
            }
        }

        protected Microsoft.Practices.Unity.IUnityContainer Container { get; private set; }

        /// <summary>
        /// Picks a branch by comparing T against known types and returns the model cast with as.
        /// Any other type throws InvalidOperationException, and so does the summary model if no
        /// progress page has been built yet.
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

            if (typeof(T) == typeof(WebInstallerLoginOnlyAuthenticationPageViewModel))
            {
                if (this.loginOnlyAuthenticationPageViewModel == null)
                {
                    this.loginOnlyAuthenticationPageViewModel = this.Container.Resolve<WebInstallerLoginOnlyAuthenticationPageViewModel>();
                }

                // The feed is set up at sign-in, where the credentials are known, if the options
                // page offered it and the user kept it chosen.
                var nuGetConfigCustomization = this.optionsPageViewModel?.NuGetConfigCustomizationViewModel;
                this.loginOnlyAuthenticationPageViewModel.ShouldSetupNuGetFeed = nuGetConfigCustomization != null
                    && nuGetConfigCustomization.ShouldShowCustomization
                    && nuGetConfigCustomization.ShouldSetupNuGetFeed;

                return this.loginOnlyAuthenticationPageViewModel as T;
            }

            if (typeof(T) == typeof(WebInstallerProductSelectionViewModel))
            {
                // Returning to product selection detaches this repository's Navigated handler from
                // the existing options model.
                if (this.optionsPageViewModel != null)
                {
                    this.optionsPageViewModel.Navigated -= this.NavigationPageViewModel_Navigated;
                }

                return this.ProductsSelectionPageViewModel as T;
            }

            if (typeof(T) == typeof(SummaryPageViewModel) && this.lastInstallationProgressPageViewModel != null)
            {
                ProductQuickStartLinkAction quickStartLinkAction = this.GetQuickStartLinkAction();
                var productCollection = this.Container.Resolve<ProductCollection>();

                SummaryPageViewModel summaryPageViewModel;
                // If the last run recorded action summaries, those are shown; otherwise
                // installation never got under way and the selected products are shown as
                // cancelled.
                if (this.lastInstallationProgressPageViewModel.InstallationSummary.ActionSummaries.Count > 0)
                {
                    summaryPageViewModel = new SummaryPageViewModel(this.lastInstallationProgressPageViewModel.InstallationSummary, quickStartLinkAction, this.visualStudioWrapper, productCollection.AdditionalInfo);
                }
                else
                {
                    summaryPageViewModel = new SummaryPageViewModel(this.GetProductsCanceledBeforeStartingInstallationSummary(), quickStartLinkAction, this.visualStudioWrapper, productCollection.AdditionalInfo);
                }

                // BuildUp lets the container inject dependencies into a model that was created
                // with new.
                return this.Container.BuildUp(summaryPageViewModel) as T;
            }

            if (this.CheckIsProductsOptionsPageViewModel(typeof(T)))
            {
                // The pending actions are reloaded on every visit, so changes made on the
                // selection page since the last visit reach the options page.
                this.InitializeProductActions();

                return this.GetOptionsPageViewModel() as T;
            }

            if (this.CheckIsInstallationProgressPageViewModel(typeof(T)))
            {
                // Access to the selected products is verified before any progress model is
                // created.
                IEnumerable<ProductSelection> verifyProductsAccessSelection = this.productsSelectionPageViewModel.GetProductsSelections();
                AccessVerificationService.Instance.VerifySelectedProductsAccess(verifyProductsAccessSelection);

                var installationService = new InstallationService();

                // The product versions of the pending actions decide which banners are shown
                // during installation.
                IEnumerable<ProductVersion> productsVersions = this.productActions.Select(pa => pa.Product);

                // The last argument turns on download progress, and the result replaces the model
                // that the summary will read.
                this.lastInstallationProgressPageViewModel = this.CreateInstallationPageViewModel(
                        this.productActions,
                        installationService,
                        this.GetBannerIterationInfo(productsVersions),
                        new NavigationEventArgs(NavigationAction.InstallationFinished),
                        true);

                // Banner rotation starts before the model is handed to the page.
                this.lastInstallationProgressPageViewModel.StartBannerIteration();

                return this.lastInstallationProgressPageViewModel as T;
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Argument-taking lookup is not supported; every page is served by the parameterless
        /// overload.
        /// </summary>
        public override T GetViewModel<T>(object argument)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Virtual, so a derived repository can route another progress model type into this branch.
        /// </summary>
        protected virtual bool CheckIsInstallationProgressPageViewModel(Type type)
        {
            return type == typeof(InstallationProgressPageViewModel);
        }

        /// <summary>
        /// Virtual, so a derived repository can construct its own progress model; BuildUp then
        /// injects its dependencies.
        /// </summary>
        protected virtual InstallationProgressPageViewModel CreateInstallationPageViewModel(
            IList<InstallActionBase> productActions, 
            InstallationService installationService, 
            BannerIterationInfo bannerInfo, 
            NavigationEventArgsBase nextStep, 
            bool showDownloadProgress)
        {
            var progressPageViewModel = new InstallationProgressPageViewModel(
                        productActions,
                        installationService,
                        bannerInfo,
                        nextStep,
                        showDownloadProgress);

            return this.Container.BuildUp(progressPageViewModel);
        }

        /// <summary>
        /// Virtual, so a derived repository can route another options model type into this branch.
        /// </summary>
        protected virtual bool CheckIsProductsOptionsPageViewModel(Type type)
        {
            return type == typeof(ProductsOptionsPageViewModel);
        }

        /// <summary>
        /// The first request builds the model, and later requests reuse the same instance and pass
        /// it the freshly loaded actions through Initialize. BuildUp runs on every request.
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

            // Detached when the selection page is requested again; removed first so that a return
            // from the sign-in page does not attach it twice.
            this.optionsPageViewModel.Navigated -= this.NavigationPageViewModel_Navigated;
            this.optionsPageViewModel.Navigated += this.NavigationPageViewModel_Navigated;

            return this.Container.BuildUp(this.optionsPageViewModel);
        }

        private ProductsOptionsPageViewModel CreateProductsOptionsPageViewModel()
        {
            var productCollection = this.Container.Resolve<ProductCollection>();
            
            var customizationText = this.GetCustomizationText(productCollection);

            // The back and next arguments carry the navigation actions for the page's two buttons,
            // and the next button is labelled NEXT.
            return new ProductsOptionsPageViewModel(
                this.productActions, 
                new NavigationEventArgs(NavigationAction.Back),
                new NavigationEventArgs(NavigationAction.Authenticate),
                NextButtonText,
                customizationText,
                productCollection.AdditionalInfo);
        }

        /// <summary>
        /// Reads the page text from AdditionalInfo under ProductOptionsPageCustomizationText. If
        /// that lookup throws for any reason, the built-in default is returned instead.
        /// </summary>
        private string GetCustomizationText(ProductCollection productCollection)
        {
            var defaultText = "Total size estimates of selected products and features";
            try
            {
                return productCollection.AdditionalInfo["ProductOptionsPageCustomizationText"];
            }
            catch { }

            return defaultText;
        }

        private void InitializeProductActions()
        {
            IList<InstallActionBase> pendingProducts = this.ProductsSelectionPageViewModel.GetPendingProductActions();
            this.productActions = pendingProducts;
            // The empty list is stored before the exception is thrown, so productActions is then
            // empty rather than still holding the previous list.
            if (pendingProducts.Count() == 0)
            {
                // NOTE: We always have to be at least one pending product action selected.
                throw new InvalidOperationException("No pending actions.");
            }
        }

        /// <summary>
        /// Consent is collected with the current access token only when the options page starts
        /// the installation; other actions and other argument types are ignored.
        /// </summary>
        private void NavigationPageViewModel_Navigated(object sender, NavigationEventArgsBase e)
        {
            if (e is NavigationEventArgs && ((NavigationEventArgs)e).Action == NavigationAction.Install)
            {
                this.privacyAgreementConsentCollector.CollectConsent(AuthenticationService.Instance.CurrentAccessToken);
            }
        }

        /// <summary>
        /// For example, if the setting names a code that matches one pending action's product, the
        /// helper's link for that product becomes the action. If no action matches or the helper
        /// returns no link, the result is null. SingleOrDefault throws if two pending actions share
        /// that code.
        /// </summary>
        private ProductQuickStartLinkAction GetQuickStartLinkAction()
        {
            string quickStartProductCode = ConfigurationManager.AppSettings[QuickStartProductCodeSettingKey];
            var quickStartProduct = this.productActions.SingleOrDefault(a => a.Product.Code == quickStartProductCode);
            if (quickStartProduct == null)
            {
                return null;
            }

            QuickStartLinkHelper quickStartLinkHelper = new QuickStartLinkHelper();
            QuickStartLink quickStartLink = quickStartLinkHelper.GetQuickStartLink(quickStartProduct.Product);
            if (quickStartLink != null)
            {
                return new ProductQuickStartLinkAction(quickStartProduct.Product, quickStartLink.LinkTitle, quickStartLink.LinkPath);
            }

            return null;
        }

        /// <summary>
        /// Adds one cancelled install entry, with null for the third argument, for each selected
        /// product that is not blocked. This way the summary still lists every product that was
        /// chosen.
        /// </summary>
        private InstallationSummary GetProductsCanceledBeforeStartingInstallationSummary()
        {
            InstallationSummary canceledInstallation = new InstallationSummary();

            IList<ProductVersion> selectedProducts = this.ProductsSelectionPageViewModel.ProductsSelector.GetNotBlockedSelectedProducts().Select(p => p.Product).ToArray();
            
            foreach (ProductVersion product in selectedProducts)
            {
                canceledInstallation.Add(new ActionSummary(product, FinishState.Cancelled, null, ActionSummary.ActionType.Install));
            }

            return canceledInstallation;
        }

        private void TrackAutomaticLogin()
        {
            this.trackingService.LogUserAuthenticationAsync("Login");
        }
    }
}
