/*
 * Leads the wizard from page to page: product selection, options, sign-in, installation progress
 * and summary. Each page's view model raises a navigation action, and the action names the page
 * that comes next; the page repository hands out that page's view model. The sign-in step offers
 * registration too unless the RegistrationWorkflowType setting turns registration off.
 */
namespace Telerik.CommonInstaller.WebInstaller.Navigation
{
    using System;
    using DataAccess;
    using DataAccess.Config;
    using DataAccess.Helpers;
    using InstallerUIBase.Helpers;
    using InstallerUIBase.Navigation;
    using InstallerUIBase.Privacy;
    using InstallerUIBase.WebInstallerBase.Navigation;
    using Pages;
    using ViewModels;

    public class NavigationController : NavigationControllerBase
    {
        private readonly IInstallerWorkflowDetector installerWorkflowDetector = new InstallerWorkflowDetector();

        /// <summary>
        /// The services MainWindow hands over are the ones the pages' view models take from the
        /// container; the navigation itself needs only the repository.
        /// </summary>
        public NavigationController(
            PageViewModelRepository pageViewModelRepository,
            RuntimeServiceClient runtimeService,
            HandledErrorMetricsReporter handledErrorMetricsReporter,
            ShutdownHandler shutdownHandler,
            PrivacyAgreementConsentCollector privacyAgreementConsentCollector)
            : base(pageViewModelRepository, new NavigationPageFactory())
        {
        }

        public void NavigateToInitialPage()
        {
            this.GetViewModelAndNavigateToInitialPage<ProductsSelectionPage, WebInstallerProductSelectionViewModel>();
        }

        /// <summary>
        /// An action without a page here is a programming error and throws.
        /// </summary>
        protected override void OnNavigated(object sender, NavigationEventArgsBase e)
        {
            var viewModel = (NavigationPageViewModel)sender;

            switch (((NavigationEventArgs)e).Action)
            {
                case NavigationAction.Back:
                    this.GetViewModelAndNavigateToSubsequentPageAsync<ProductsSelectionPage, WebInstallerProductSelectionViewModel>(viewModel);
                    break;
                case NavigationAction.Customization:
                case NavigationAction.Option:
                    this.GetViewModelAndNavigateToSubsequentPageAsync<ProductsOptionPage, ProductsOptionsPageViewModel>(viewModel);
                    break;
                case NavigationAction.Authenticate:
                    if (this.installerWorkflowDetector.IsRegistrationDisabled)
                    {
                        this.GetViewModelAndNavigateToSubsequentPageAsync<LoginOnlyAuthenticationPage, WebInstallerLoginOnlyAuthenticationPageViewModel>(viewModel);
                    }
                    else
                    {
                        this.GetViewModelAndNavigateToSubsequentPageAsync<AuthenticationPage, WebInstallerAuthenticationPageViewModel>(viewModel);
                    }

                    break;
                case NavigationAction.Install:
                    this.GetViewModelAndNavigateToSubsequentPageAsync<InstallationProgressPage, InstallationProgressPageViewModel>(viewModel);
                    break;
                case NavigationAction.InstallationFinished:
                    this.GetViewModelAndNavigateToSubsequentPageAsync<SummaryPage, SummaryPageViewModel>(viewModel);
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
