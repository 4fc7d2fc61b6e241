/*
 * Main window that composes the whole installer in its constructor. It builds the package source
 * objects, the shutdown handler, the dialog services owned by this window, the product collection
 * named by the CurrentCollection setting, and the runtime and privacy services. It registers all
 * of these in the shared Unity container, hands a page repository over that container to a
 * NavigationController, and shows the first page. It also publishes a brush in the collection's
 * color as an application resource, and on close it sends any pending error reports.
 */
namespace Telerik.CommonInstaller.WebInstaller
{
    using System;
    using System.Configuration;
    using Microsoft.Practices.Unity;
    using Telerik.NuGet.Configuration;
    using WebInstaller.Privacy;
    using ViewModels;
    using Application;
    using Application.DataModel;
    using Application.DataModel.Fields;
    using Application.Estimation;
    using Application.Estimation.DiskCost;
    using Application.Helpers;
    using Application.Services;
    using Application.UserSettings;
    using DataAccess;
    using DataAccess.Helpers;
    using InstallerUIBase.Dialogs.Interfaces;
    using InstallerUIBase.Helpers;
    using InstallerUIBase.Privacy;
    using Helpers;
    using Navigation;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Set by InitializePackageSourceRepository before the container registration reads them,
        /// and never null afterwards because a failure substitutes null objects.
        /// </summary>
        private IPackageSourceProvider packageSourceProvider;
        private IPackageSourceRepository packageSourceRepository;

        public MainWindow()
        {
            this.InitializeComponent();
            // Must run before the registrations below, because they register these two fields.
            this.InitializePackageSourceRepository();

            var shutdownHandler = new ShutdownHandler();
            // Closing passes CancelEventArgs, so the handler can veto the close; Closed then runs
            // the shutdown once the window is gone.
            this.Closing += (s, args) => shutdownHandler.RequestShutdown(args);
            this.Closed += (s, args) => shutdownHandler.ExecuteShutdown(s, args);

            GenericDialogService genericDialogService = new GenericDialogService(this);
            IInstallerDialogService installerDialogService = new InstallerDialogService(this);
            IErrorReportDialogService errorReportPreviewService = new ErrorReportPreviewService(this);
            IEstimationDetailsDialogService estimationDetailsDialogService = new EstimationDetailsDialogService(this);
            ITroubleshootingDialogService troubleshootingDialogService = new TroubleshootingDialogService(this);
            IBlockingIssuesInfoDialogService blockingIssuesInfoDialogService = new BlockingIssuesInfoDialogService(this);

            // As in the control panel: a damaged user settings file is removed before the settings are
            // first read, then the working folders and proxy are filled in.
            new UserSettingsIntegrityValidator().EnsureUserSettingsIntegrity();
            new SettingsRepository().EnsureSettingsInitialized();

            IInstallationStateDetector stateDetector = new InstallationStateCache();

            var collection = ProductService.Instance.GetProductCollection(ConfigurationManager.AppSettings["CurrentCollection"]);

            var runtimeService = RuntimeServiceClient.Instance;
            var handledErrorMetricsReporter = new HandledErrorMetricsReporter(runtimeService);
            var visualStudioWrapper = new VisualStudioWrapper();
            // One consent collector serves both the downloads and events services and is also
            // registered below, so every component asks the user through the same instance.
            var privacyConsentCollector = new PrivacyAgreementConsentCollector(new PrivacyAgreementDialogService(this));
            runtimeService.DownloadsService.SetPrivacyAgreementConsentProvider(privacyConsentCollector);
            runtimeService.EventsService.SetPrivacyAgreementConsentProvider(privacyConsentCollector);
            
            // Merges the collection's extra-info links and install URLs into the shared website
            // link set.
            TelerikWebsiteLinks.Instance.AddCustomLinks(collection.AdditionalInfo);
            TelerikWebsiteLinks.Instance.AddCustomLinks(collection.InstallUrls);

            // RegisterInstance entries are the shared objects built above. RegisterType entries
            // get a new instance per resolve under Unity's default lifetime, so the two
            // DiskSpaceEstimationHelper mappings yield separate objects. IProductCodeService is
            // the exception: ContainerControlledLifetimeManager keeps a single
            // WebInstallerProductSelectionViewModel for the container. runtimeService is
            // registered both as its concrete type and as IRuntimeServiceClient, so either can be
            // resolved.
            DependenciesContainer.Instance
                .RegisterInstance(shutdownHandler)
                .RegisterInstance(installerDialogService)
                .RegisterInstance(errorReportPreviewService)
                .RegisterInstance(estimationDetailsDialogService)
                .RegisterInstance(System.Windows.Application.Current.Dispatcher)
                .RegisterInstance(collection)
                .RegisterInstance<IFieldRepository>(FieldRepository.Instance)
                .RegisterInstance(handledErrorMetricsReporter)
                .RegisterInstance(visualStudioWrapper)
                .RegisterInstance(runtimeService)
                .RegisterInstance<IRuntimeServiceClient>(runtimeService)
                .RegisterInstance<ITroubleshootingDialogService>(troubleshootingDialogService)
                .RegisterInstance<IBlockingIssuesInfoDialogService>(blockingIssuesInfoDialogService)
                .RegisterInstance<IInstallationStateDetector>(stateDetector)
                .RegisterInstance<IPrivacyAgreementConsentCollector>(privacyConsentCollector)
                .RegisterInstance<IPackageSourceProvider>(this.packageSourceProvider)
                .RegisterInstance<IPackageSourceRepository>(this.packageSourceRepository)
                .RegisterType<IPrerequisitesHelper, PrerequisitesHelper>()
                .RegisterType<IInstallPackageFiltrator, InstallPackageFiltrator>()
                .RegisterType<IPackageDiskSpaceEstimationHelper, DiskSpaceEstimationHelper>()
                .RegisterType<IActionDiskSpaceEstimationHelper, DiskSpaceEstimationHelper>()
                .RegisterType<IPackageRetriever, PackageRetriever>()
                .RegisterType<IPackageEstimationRetriever, PackageEstimationRetriever>()
                .RegisterType<Application.NuGet.INuGetConfigurationOperator, Application.NuGet.NuGetConfigurationOperator>()
                .RegisterType<Application.NuGet.INuGetConfigMigrationOperator, Application.NuGet.NuGetV3MigrationOperator>()
                .RegisterType<Application.Services.IProductCodeService, ViewModels.WebInstallerProductSelectionViewModel>(new ContainerControlledLifetimeManager());

            var navigationController = new NavigationController(
                new WebInstaller.ViewModels.PageViewModelRepository(DependenciesContainer.Instance),
                runtimeService,
                handledErrorMetricsReporter,
                shutdownHandler,
                privacyConsentCollector);

            navigationController.MinimizeRequested += this.OnMinimizeRequested;

            // The view model is set before the first navigation, so it already wraps the
            // controller when the initial page is shown.
            this.DataContext = new WebInstallerMainWindowViewModel(navigationController, genericDialogService);
            navigationController.NavigateToInitialPage();

            // Initialize the global collection color brush resource
            var collectionColorHelper = new CollectionColorHelper();
            var collectionColor = collectionColorHelper.GetCollectionColor(collection);

            var collectionColorBrush = new System.Windows.Media.SolidColorBrush(collectionColor);
            // Stored under the CollectionColorBrush key in application resources, so any window or
            // template that resolves that key gets the collection color.
            System.Windows.Application.Current.Resources["CollectionColorBrush"] = collectionColorBrush;
        }

        /// <summary>
        /// Expects DataContext to still be the WebInstallerMainWindowViewModel set in the
        /// constructor; the cast throws otherwise. Reports are sent before base.OnClosed raises
        /// Closed, so they go out before ShutdownHandler.ExecuteShutdown runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            ((InstallerUIBase.WebInstallerBase.ViewModels.MainWindowViewModel)this.DataContext).SendErrorReportsIfReportsAreAvailable();
            base.OnClosed(e);
        }

        private void OnMinimizeRequested(object sender, EventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void InitializePackageSourceRepository()
        {
            try
            {
                var factory = new PackageSourceProviderFactory();

                this.packageSourceProvider = factory.GetCurrentUserPackageSourceProvider();
                this.packageSourceRepository = new PackageSourceRepository(this.packageSourceProvider);
            }
            catch (Exception ex)
            {
                // Any failure still leaves the window usable, because null-object provider and
                // repository instances are registered instead and the error is reported.
                this.packageSourceProvider = new Application.NuGet.PackageSourceProviderNullObject();
                this.packageSourceRepository = new Application.NuGet.PackageSourceRepositoryNullObject();
                this.SafeSendPackageSourceRepositoryError(ex);
            }
        }

        private void SafeSendPackageSourceRepositoryError(Exception ex)
        {
            try
            {
                // A new reporter without the runtime service is created here because this runs
                // before the constructor builds the shared one.
                var handledErrorMetricsReporter = new HandledErrorMetricsReporter();
                // ReportAsync is not awaited, so only exceptions thrown synchronously reach the
                // empty catch; a reporting failure never stops window construction.
                handledErrorMetricsReporter.ReportAsync(ex, "NuGetConfigurationOperatorError");
            }
            catch
            {            
            }
        }
    }
}
