/*
 * Hands out the installer's page view models on request. Each one is created through the Unity
 * container and tied to a single shared products-selection view model. The authentication and
 * installation-progress requests collect the selected, installed and blocked product codes, verify
 * access for them and record selection metrics. The preview and progress requests read the pending
 * actions from the selection page. The progress request also starts the installation and the
 * banner rotation, and it keeps its view model so that a later summary request can read the
 * results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.Application.DataModel.WebInstaller;
using Telerik.CommonInstaller.Application.ErrorReports;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Metrics;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Banners;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.WebInstaller.Navigation;
using Telerik.CommonInstaller.WebInstaller.Controls;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    /// <summary>
    /// Every page view model except the selection page is built fresh on each request. The
    /// selection page is cached so that every later page reads the same user choices.
    /// </summary>
    public class PageViewModelRepository : IPageViewModelRepository
    {
        /// <summary>
        /// Resolved once in the constructor and shared by every Track method below.
        /// </summary>
        private readonly IMetricsService metricsService;
        /// <summary>
        /// Stays null until the selection page is first requested. While it is null, summary,
        /// preview and progress requests match no branch and end in InvalidOperationException.
        /// </summary>
        private ProductsSelectionPageViewModel productsSelectionPageViewModel;
        /// <summary>
        /// Assigned only by the progress branch. A summary request needs it to be non-null.
        /// </summary>
        private InstallationProgressPageViewModel lastInstallationProgressPageViewModel;
        /// <summary>
        /// Set on the authentication path and reset whenever the preview page is built. While it is
        /// set, progress requests skip access verification and selection tracking.
        /// </summary>
        private bool verifiedAccessInAuthenticationPage;

        public PageViewModelRepository(IUnityContainer container)
        {
            Container = container;
            metricsService = Container.Resolve<IMetricsService>();
        }

        public ProductsSelectionPageViewModel ProductsSelectionPageViewModel
        {
            get
            {
                // Resolved on first use only, so every caller shares the same instance and its
                // selection state.
                if (productsSelectionPageViewModel == null)
                {
                    productsSelectionPageViewModel = Container.Resolve<ProductsSelectionPageViewModel>();
                }

                return productsSelectionPageViewModel;
            }
        }

        protected IUnityContainer Container { get; private set; }

        public T GetViewModel<T>() where T : NavigationPageViewModel
        {
            // Each branch tests typeof(T) exactly. A type that matches no branch, or a request
            // made before the state it needs exists, falls through to the
            // InvalidOperationException at the end.
            if (typeof(T) == typeof(WebInstallerAuthenticationPageViewModel))
            {
                // CollectProductInfo reads the selection field directly, so the selection page
                // must already have been requested before the authentication page is asked for.
                var productStatuses = CollectProductInfo();
                AccessVerificationService.Instance.VerifySelectedProductsAccess(productStatuses);

                TrackSelection();
                // Recorded so that starting the installation does not verify access and track the
                // selection a second time.
                verifiedAccessInAuthenticationPage = true;

                return Container.Resolve<WebInstallerAuthenticationPageViewModel>() as T;
            }

            if (typeof(T) == typeof(ProductsSelectionPageViewModel))
            {
                return ProductsSelectionPageViewModel as T;
            }

            if (typeof(T) == typeof(SummaryPageViewModel) && productsSelectionPageViewModel != null && lastInstallationProgressPageViewModel != null)
            {
                // The summary is built from the most recent installation run. BuildUp lets the
                // container inject dependencies into this instance, which is constructed by hand.
                var summaryViewModel = new SummaryPageViewModel(lastInstallationProgressPageViewModel.InstallationSummary);

                return Container.BuildUp(summaryViewModel) as T;
            }

            // The type check is virtual so that a derived repository can map its own preview type.
            if (CheckIsProductsPreviewPageViewModel(typeof(T)) && productsSelectionPageViewModel != null)
            {
                // The selection may have changed since the authentication page was built.
                verifiedAccessInAuthenticationPage = false;

                var pendingProductActions = ProductsSelectionPageViewModel.GetPendingProductActions();
                // An empty pending list leaves nothing to preview, so navigation is refused with a
                // NavigationException.
                if (pendingProductActions.Count() == 0)
                {
                    throw new NavigationException("No pending actions.");
                }

                var loginCredential = AuthenticationService.Instance.LoadRegistrationData();
                // When the saved registration data remembers a hash and the login succeeds, the
                // preview's next step goes straight to Install and skips the authentication page.
                if (loginCredential != null && loginCredential.IsHashRemembered)
                {
                    if (AuthenticationService.Instance.Login(loginCredential.Email, "not necessary", false) == AuthenticationResult.Success)
                    {
                        var eventArgsInstall = new NavigationEventArgs(NavigationAction.Install);
                        return CreateProductsPreviewPageViewModel(pendingProductActions, new NavigationEventArgs(NavigationAction.Back), eventArgsInstall, "INSTALL") as T;
                    }
                }

                // In every other case (no saved data, no remembered hash, or a failed login), the
                // next step leads to the authentication page.
                var eventArgsAuthenticate = new NavigationEventArgs(NavigationAction.Authenticate);
                return CreateProductsPreviewPageViewModel(pendingProductActions, new NavigationEventArgs(NavigationAction.Back), eventArgsAuthenticate, "GO TO NEXT STEP") as T;
            }

            if (CheckIsInstallationProgressPageViewModel(typeof(T)) && productsSelectionPageViewModel != null)
            {
                var pendingProductActions = ProductsSelectionPageViewModel.GetPendingProductActions();
                if (pendingProductActions.Count() == 0)
                {
                    throw new NavigationException("No pending actions.");
                }

                // The codes are captured before the actions start and are used to choose the
                // banners.
                var productCodes = pendingProductActions.Select(pa => pa.Product.Code).ToArray();

                if (!verifiedAccessInAuthenticationPage)
                {
                    // If we skip the authentication page, some actions depend on the chosen products to be collected
                    var productStatuses = CollectProductInfo();
                    AccessVerificationService.Instance.VerifySelectedProductsAccess(productStatuses);

                    TrackSelection();
                }

                // A new service is created for each progress request, and the actions are started
                // before the page exists. The page therefore follows an installation that is
                // already running.
                var installationService = new InstallationService();
                installationService.StartActions(pendingProductActions);

                var bannerInfo = BannerRetriever.GetBannerInfo(productCodes);
                var eventArgs = new NavigationEventArgs(NavigationAction.InstallationFinished);
                // Replaces any earlier run. The summary page reads the installation summary from
                // this instance.
                lastInstallationProgressPageViewModel = CreateInstallationPageViewModel(installationService, bannerInfo, eventArgs, true);

                // Banner rotation starts only after the view model has been built up.
                lastInstallationProgressPageViewModel.StartBannerIteration();

                return lastInstallationProgressPageViewModel as T;
            }

            throw new InvalidOperationException();
        }

        public T GetViewModel<T>(object argument) where T : NavigationPageViewModel
        {
            // The argument overload is not supported for any page. Callers must use the
            // parameterless GetViewModel.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the entries in three groups: selected (not blocked), then installed, then
        /// blocked. For example, two selected, one installed and one blocked product give four
        /// entries in that order. A product returned by more than one query appears once per group.
        /// </summary>
        private List<ProductStatusInfo> CollectProductInfo()
        {
            var result = new List<ProductStatusInfo>();

            var productsSelected = productsSelectionPageViewModel.ProductsSelector.GetNotBlockedSelectedProducts();
            var productStatusesToCheck = productsSelected.Select(p => new ProductStatusInfo(p.Product.Code, ProductStatus.Selected));
            result.AddRange(productStatusesToCheck);

            var productsInstalled = productsSelectionPageViewModel.ProductsSelector.GetInstalledProducts();
            var productStatusesInstalled = productsInstalled.Select(p => new ProductStatusInfo(p.Product.Code, ProductStatus.Installed));
            result.AddRange(productStatusesInstalled);

            var productsBlocked = productsSelectionPageViewModel.ProductsSelector.GetBlockedProducts();
            var productStatusesBlocked = productsBlocked.Select(p => new ProductStatusInfo(p.Product.Code, ProductStatus.Blocked));
            result.AddRange(productStatusesBlocked);

            return result;
        }

        /// <summary>
        /// A virtual hook so that subclasses can recognise a derived progress page type.
        /// </summary>
        protected virtual bool CheckIsInstallationProgressPageViewModel(Type type)
        {
            return type == typeof(InstallationProgressPageViewModel);
        }

        protected virtual InstallationProgressPageViewModel CreateInstallationPageViewModel(InstallationService installationService, BannerInfo bannerInfo, 
            NavigationEventArgsBase nextStep, bool showDownloadProgress)
        {
            var control = new InstallationProgressPageViewModel(installationService, bannerInfo, nextStep, showDownloadProgress);

            // BuildUp injects the container's dependencies into the hand-made instance and returns
            // that instance.
            return Container.BuildUp(control);
        }

        protected virtual bool CheckIsProductsPreviewPageViewModel(Type type)
        {
            return type == typeof(ProductsPreviewPageViewModel);
        }

        protected virtual ProductsPreviewPageViewModel CreateProductsPreviewPageViewModel(IList<InstallActionBase> productActions,
            NavigationEventArgsBase previousStep, NavigationEventArgsBase nextStep, string nextStepLabel)
        {
            var control = new ProductsPreviewPageViewModel(productActions, previousStep, nextStep, nextStepLabel);

            return Container.BuildUp(control);
        }

        /// <summary>
        /// Each metric runs inside SafeExecute, so one failure does not stop the others. The first
        /// step fills the array that the later steps read. If that step throws, the array stays
        /// null and each later step fails and sends its own error report.
        /// </summary>
        private void TrackSelection()
        {
            WebInstallerProductVersion[] webInstallerProductVersionsToBeInstalled = null;

            SafeExecute(() => webInstallerProductVersionsToBeInstalled = ProductsSelectionPageViewModel.ProductsSelector.GetNotBlockedSelectedProducts().Select(p => p.Product).ToArray());
            SafeExecute(() => TrackProductsToBeInstalled(webInstallerProductVersionsToBeInstalled));
            SafeExecute(() => TrackCollectionDefaultProducts(webInstallerProductVersionsToBeInstalled));
            SafeExecute(() => TrackRecommendedProducts(webInstallerProductVersionsToBeInstalled));
            SafeExecute(() => TrackFeatureSelectionChanged(webInstallerProductVersionsToBeInstalled));
            SafeExecute(() => TrackOverallDemosSelection(webInstallerProductVersionsToBeInstalled));
            SafeExecute(() => TrackPerProductDemosSelection(webInstallerProductVersionsToBeInstalled));
        }
        /// <summary>
        /// Reports one installation metric per code. Duplicate codes in the array are reported once
        /// each.
        /// </summary>
        private void TrackProductsToBeInstalled(WebInstallerProductVersion[] productsToBeInstalled)
        {
            var productCodes = productsToBeInstalled.Select(p => p.Code).ToArray();
            foreach (var code in productCodes)
            {
                metricsService.TrackProductInstallation(code);
            }
        }

        /// <summary>
        /// Reports every default product of the collection, whether or not it was chosen. For
        /// example, with defaults A and B and chosen products A and C, A is reported as true and B
        /// as false; C is not reported.
        /// </summary>
        private void TrackCollectionDefaultProducts(WebInstallerProductVersion[] productsToBeInstalled)
        {
            ProductCollection productCollection = Container.Resolve<ProductCollection>();

            var allDefaultProductCodes = productCollection.Products.Where(p => p.IsDefaultProductOfCollection).Select(p => p.Code).ToArray();
            foreach (var code in allDefaultProductCodes)
            {
                if (productsToBeInstalled.Select(p => p.Code).Contains(code))
                {
                    metricsService.TrackCollectionDefaultProductInstalled(code, installed: true);
                }
                else
                {
                    metricsService.TrackCollectionDefaultProductInstalled(code, installed: false);
                }
            }
        }

        private void TrackRecommendedProducts(WebInstallerProductVersion[] productsToBeInstalled)
        {
            ProductCollection productCollection = Container.Resolve<ProductCollection>();

            // Recommended means checked by default but not a collection default, so no product is
            // reported by both this method and the one above.
            var allRecommendedProductCodes = productCollection.Products.Where(p => p.IsCheckedByDefault && !p.IsDefaultProductOfCollection).Select(p => p.Code).ToArray();
            foreach (var code in allRecommendedProductCodes)
            {
                if (productsToBeInstalled.Select(p => p.Code).Contains(code))
                {
                    metricsService.TrackRecommendedProductInstalled(code, installed: true);
                }
                else
                {
                    metricsService.TrackRecommendedProductInstalled(code, installed: false);
                }
            }
        }

        private void TrackFeatureSelectionChanged(WebInstallerProductVersion[] productsToBeInstalled)
        {
            // True if any visible feature of any chosen product differs from its default
            // selection. An empty array gives false.
            var featuresChanged = productsToBeInstalled.SelectMany(p => p.VisibleFeatureSet.VisibleFeatures).Where(f => f.IsSelected != f.DefaultSelection).Any();

            metricsService.TrackFeatureSelectionChanged(featuresChanged);
        }

        private void TrackOverallDemosSelection(WebInstallerProductVersion[] productsToBeInstalled)
        {
            // Only chosen products that expose a "Demos" feature are considered.
            var productsWithDemos = productsToBeInstalled.Where(p => p.VisibleFeatureSet.VisibleFeatures.Any(f => f.GlobalFeatureId == "Demos")).ToArray();
            // When no chosen product offers demos, nothing is reported at all, rather than false.
            if (productsWithDemos.Count() == 0)
            {
                return;
            }

            // For example, product P with its Demos feature unselected and product Q with Demos
            // selected give true.
            var demosSelected = productsWithDemos.SelectMany(p => p.VisibleFeatureSet.VisibleFeatures).Where(f => f.IsSelected && f.GlobalFeatureId == "Demos").Any();

            metricsService.TrackFeatureSelectionAnyDemosSelected(demosSelected);
        }

        private void TrackPerProductDemosSelection(WebInstallerProductVersion[] products)
        {
            // Sends one report per chosen product that exposes a "Demos" feature. Products without
            // one are not reported.
            var productsWithDemos = products.Where(p => p.VisibleFeatureSet.VisibleFeatures.Any(f => f.GlobalFeatureId == "Demos")).ToArray();
            foreach (var product in productsWithDemos)
            {
                var demosSelected = product.VisibleFeatureSet.VisibleFeatures.Where(f => f.IsSelected && f.GlobalFeatureId == "Demos").Any();

                metricsService.TrackFeatureSelectionProductDemosSelected(product.Code, demosSelected);
            }
        }

        /// <summary>
        /// Swallows any exception from the action and forwards it as an error report. The caller
        /// never sees tracking failures.
        /// </summary>
        private void SafeExecute(Action action)
        {
            try
            {
                action();
            } 
            catch (Exception ex)
            {
                TrySendErrorReport(action, ex);
            }
        }

        private void TrySendErrorReport(Action action, Exception e)
        {
            try
            {
                var errorReportingService = Container.Resolve<IErrorReportingService>();
                // The report names the method behind the failed delegate, along with the full
                // exception text.
                var errorReport = new ErrorReport(string.Format("Tracking failed. Action: {0}", action.Method.ToString()), "TrialInstaller", e.ToString());
                errorReportingService.SendErrorReport(errorReport, null);
            }
            catch
            {
                // don't do anything if we weren't able to track
            }
        }
    }
}
