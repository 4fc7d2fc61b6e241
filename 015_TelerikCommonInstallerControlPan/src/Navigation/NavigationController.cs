/*
 * Drives page-to-page movement in the control panel. Page view models raise navigation events, and
 * OnNavigated maps each action to a page and view model type, which it hands to the base class
 * helper. OnBeforePageChanged runs side effects for the page being left. Leaving the login page
 * triggers privacy consent collection. Leaving an installation progress page for a products page
 * opens browser URLs listing the products that were installed or uninstalled, with the user id
 * included only when the consent collector reports consent. The products page variant is chosen on
 * each navigation from an A/B test workflow name.
 */
namespace Telerik.CommonInstaller.ControlPanel.Navigation
{
    using System;
    using System.Linq;

    using Telerik.CommonInstaller.Application.Actions;
    using Telerik.CommonInstaller.Application.Helpers;
    using Telerik.CommonInstaller.Application.Services;
    using Telerik.CommonInstaller.ControlPanel.Pages;
    using Telerik.CommonInstaller.ControlPanel.ViewModels;
    using Telerik.CommonInstaller.ControlPanel.Privacy;
    using Telerik.CommonInstaller.DataAccess.Config;
    using Telerik.CommonInstaller.DataAccess.Helpers;
    using Telerik.CommonInstaller.DataAccess.Privacy;
    using Telerik.CommonInstaller.InstallerUIBase.Navigation;
    using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

    using Helpers;

    public class NavigationController : NavigationControllerBase
    {
        private readonly PageViewModelRepository pageViewModelFactory;
        private readonly IControlPanelPrivacyAgreementConsentCollector privacyAgreementConsentCollector;
        private readonly HandledErrorMetricsReporter metricsReporter;
        private readonly FinishUrlSelector finishUrlSelector;
        private readonly IInstallerWorkflowDetector installerWorkflowDetector;

        /// <summary>
        /// Convenience constructor that supplies the default page factory and workflow detector;
        /// the four-argument overload lets both be passed in.
        /// </summary>
        public NavigationController(
            PageViewModelRepository pageViewModelFactory,
            IControlPanelPrivacyAgreementConsentCollector privacyAgreementConsentCollector)
            : this(pageViewModelFactory, 
                   new NavigationPageFactory(),
                   privacyAgreementConsentCollector,
                   new InstallerWorkflowDetector())
        {
        }

        public NavigationController(
            PageViewModelRepository pageViewModelFactory, 
            INavigationPageFactory pageFactory,
            IControlPanelPrivacyAgreementConsentCollector privacyAgreementConsentCollector,
            IInstallerWorkflowDetector installerWorkflowDetector)
            : base(pageViewModelFactory, pageFactory)
        {
            this.pageViewModelFactory = pageViewModelFactory;
            this.privacyAgreementConsentCollector = privacyAgreementConsentCollector;
            this.installerWorkflowDetector = installerWorkflowDetector;

            // The metrics reporter and finish URL selector are created here rather than passed in,
            // so callers cannot replace them.
            this.metricsReporter = new HandledErrorMetricsReporter();
            this.finishUrlSelector = new FinishUrlSelector();
        }

        /// <summary>
        /// Starts navigation at the login page, using the base class to obtain its view model.
        /// </summary>
        public void NavigateToInitialPage()
        {
            this.GetViewModelAndNavigateToInitialPage<LoginPage, LoginPageViewModel>();
        }

        protected override void OnNavigated(object sender, NavigationEventArgsBase e)
        {
            // Narrows the base event args to this project's NavigationEventArgs, which carries the
            // Action and Argument that the overload below switches on.
            this.OnNavigated(sender, e as NavigationEventArgs);
        }

        protected void OnNavigated(object sender, NavigationEventArgs e)
        {
            // The sender is the view model of the page raising the event, and it is passed on as
            // the previous page for the next navigation.
            var viewModel = (NavigationPageViewModel)sender;

            switch (e.Action)
            {
                case NavigationAction.Register:
                    // Accounts are made on the browser sign-in page, which the login page opens.
                case NavigationAction.Login:
                    this.GetViewModelAndNavigateToSubsequentPageAsync<LoginPage, LoginPageViewModel>(viewModel);
                    break;
                case NavigationAction.Home:
                    this.GetViewModelAndNavigateToSubsequentPageAsync<HomePage, HomePageViewModel>(viewModel);
                    break;
                case NavigationAction.HomeOrProducts:
                    this.GetViewModelAndNavigateToSubsequentPageAsync<HomeOrProductsRedirectionPage, HomeOrProductsRedirectionPageViewModel>(viewModel);
                    break;
                case NavigationAction.Subscriptions:
                    this.GetViewModelAndNavigateToSubsequentPageAsync<SubscriptionsPage, SubscriptionsPageViewModel>(viewModel);
                    break;
                case NavigationAction.Products:
                    // Home and the redirection page pass their event Argument, such as a product
                    // family filter, to the products page; other senders pass a bool instead.
                    if (viewModel is HomePageViewModel || viewModel is HomeOrProductsRedirectionPageViewModel)
                    {
                        this.NavigateToProductsPageAsync(viewModel, e.Argument);
                    }
                    else
                    {
                        // True only when the sender is the installation progress view model, false
                        // for every other sender.
                        var navigateFromProductPreviewPage = viewModel is InstallationProgressPageViewModel;
                        this.NavigateToProductsPageAsync(viewModel, navigateFromProductPreviewPage);
                    }
                    break;
                case NavigationAction.Back:
                    // Back is acted on only from the products preview page, which returns to the
                    // products page with false; from any other sender it does nothing.
                    if (sender is ProductsPreviewPageViewModel)
                    {
                        this.NavigateToProductsPageAsync(viewModel, false);
                    }
                    break;
                case NavigationAction.Preview:
                    this.GetViewModelAndNavigateToSubsequentPageAsync<ProductsPreviewPage, ProductsPreviewPageViewModel>(viewModel);
                    break;
                case NavigationAction.Install:
                    this.GetViewModelAndNavigateToSubsequentPageAsync<InstallationProgressPage, InstallationProgressPageViewModel>(viewModel);
                    break;
                default:
                    // Any action not listed above is rejected with an exception.
                    throw new InvalidOperationException();
            }
        }

        protected override void OnBeforePageChanged(NavigationPageViewModel nextPageViewModel)
        {
            base.OnBeforePageChanged(nextPageViewModel);

            // Runs after the base hook but still against the page that is current, so the outgoing
            // page's data is available when choosing side effects.
            if (this.CurrentPageViewModel is InstallationProgressPageViewModelBase 
                && nextPageViewModel is ProductsPageViewModel)
            {
                this.OpenInstallAndUninstallUrls(
                    (InstallationProgressPageViewModelBase)this.CurrentPageViewModel,
                    (ProductsPageViewModel)nextPageViewModel);
            }
            else if (this.CurrentPageViewModel is LoginPageViewModel)
            {
                // Consent is collected with the current access token and email whenever the login
                // page is left, whatever the next page is.
                this.privacyAgreementConsentCollector.CollectConsent(
                    AuthenticationService.Instance.CurrentAccessToken, 
                    AuthenticationService.Instance.UserEmail);
            }
        }

        private void OpenInstallAndUninstallUrls(InstallationProgressPageViewModelBase installationProgressPageViewModelBase, ProductsPageViewModel productsPageViewModel)
        {
            // The user id is sent only if consent was given; otherwise an empty string goes into
            // the URLs.
            string userId = this.privacyAgreementConsentCollector.ConsentProvided ? AuthenticationService.Instance.UserId : string.Empty;

            // Install URL: keeps action summaries that both finished successfully and were
            // installs, and turns each into a product code, version and license for the URL
            // builder.
            try
            {
                // URL for install action
                var installedProducts = installationProgressPageViewModelBase
                    .InstallationSummary
                    .ActionSummaries
                    .Where(s => s.FinishState == FinishState.Successful)
                    .Where(s => s.Type == ActionSummary.ActionType.Install)
                    .Select(s => new InstallFinishedUrlBuilder.ProductVersion
                                     {
                                         ProductCode = s.Product.Code,
                                         Version = s.Product.Version,
                                         License = s.Product.LicenseType,                                         
                                     })
                    .ToArray();

                // The install URL is opened only when at least one install succeeded; for example,
                // a run in which every install failed opens nothing.
                if (installedProducts.Any())
                {
                    string installUrl = this.finishUrlSelector.SelectInstallUrl(installedProducts);
                    BrowserService.Instance.TryOpenUrl(InstallFinishedUrlBuilder.BuildUrl(installUrl, installedProducts, userId));
                }

                // URL for uninstall action                
                var uninstalledProducts = installationProgressPageViewModelBase
                    .InstallationSummary
                    .ActionSummaries
                    .Where(s => s.FinishState == FinishState.Successful)
                    .Where(s => s.Type == ActionSummary.ActionType.Uninstall)
                    .Where(
                        s =>
                        !productsPageViewModel.Products.Any(p => p.ProductCode == s.Product.Code && p.IsInstalled))
                    .Select(s => new InstallFinishedUrlBuilder.ProductVersion
                    {
                        ProductCode = s.Product.Code,
                        Version = s.Product.Version,
                        License = s.Product.LicenseType
                    })
                    .ToArray();

                // Uninstalled products are successful uninstalls whose code is not shown as
                // installed on the next products page. For example, if product A was uninstalled
                // but the products page still lists an installed A, then A is left out, and if
                // nothing remains no URL opens.
                if (uninstalledProducts.Any())
                {
                    var uninstallUrl = this.finishUrlSelector.SelectUninstallUrl(uninstalledProducts);
                    BrowserService.Instance.TryOpenUrl(InstallFinishedUrlBuilder.BuildUrl(uninstallUrl, uninstalledProducts, userId));
                }
            }
            catch (Exception ex)
            {
                // Any exception while building or opening either URL is reported instead of
                // thrown, so the page change still goes ahead; a failure in the install part also
                // skips the uninstall part. The report call is not awaited.
                this.metricsReporter.ReportAsync(ex, "MetricsServiceInteractionError");
            }
        }

        private void NavigateToProductsPageAsync(NavigationPageViewModel previousPageViewModel, object argument)
        {
            // The workflow name is compared without regard to case; null, empty or any other name
            // selects the standard products page.
            var workflowName = this.installerWorkflowDetector.GetABTestWorkflow();
            if (!string.IsNullOrEmpty(workflowName)
                && workflowName.Equals("PerLicenseInstallMassActions", StringComparison.InvariantCultureIgnoreCase))
            {
                this.GetViewModelAndNavigateToSubsequentPageAsync<ProductsPageWithPerLicenseInstallMassActions, ProductsPageWithPerLicenseInstallMassActionsViewModel>(previousPageViewModel, argument);
            }
            else
            {
                this.GetViewModelAndNavigateToSubsequentPageAsync<ProductsPage, ProductsPageViewModel>(previousPageViewModel, argument);
            }
        }
    }
}
