/*
 * Builds the control panel's main window and wires up its services. The constructor first loads
 * the current user's NuGet package sources, falling back to null objects if that throws. It then
 * creates dialog services tied to this window, prepares user settings and privacy consent
 * collection, and registers these in the shared dependency container. The container goes to the
 * page view model repository behind the navigation controller, which becomes the window's data
 * context and navigates to its first page. Window closing is routed to a shutdown handler, and the
 * controller's minimize requests minimize the window.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using Telerik.NuGet.Configuration;

using Telerik.CommonInstaller.Application.Estimation;
using Telerik.CommonInstaller.Application.Estimation.DiskCost;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess.Privacy;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.ControlPanel.ViewModels;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.ControlPanel.Dialogs;
using Telerik.CommonInstaller.ControlPanel.Dialogs.Interfaces;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.ControlPanel.Privacy;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.ControlPanel.UserSettings;
using Telerik.CommonInstaller.Application.NuGet;
using System.Configuration;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.ControlPanel
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Filled by InitializePackageSourceRepository before the container registrations use them;
		/// if building the real pair throws, both hold null objects instead.
		/// </summary>
		private IPackageSourceProvider packageSourceProvider;
		private IPackageSourceRepository packageSourceRepository;

		public MainWindow(Action shutDownAction)
		{
			this.InitializeComponent();
			// Has to run before the registrations below, which hand these two fields to the
			// container.
			InitializePackageSourceRepository();

			var installerDialogService = new InstallerDialogService(this);
			var genericDialogService = new GenericDialogService(this);
            var errorSummaryDialogService = new ErrorSummaryDialogService(this);
            var estimationDetailsDialogService = new EstimationDetailsDialogService(this);
			var shutdownHandler = new ShutdownHandler();
			// The Closing arguments go to the same shutdown handler instance that is registered in
			// the container further down.
			this.Closing += (s, args) => shutdownHandler.RequestShutdown(args);

            var selfUpdateProvider = new SelfUpdateProvider(shutDownAction, genericDialogService);
			var cache = new InstallationStateCache();
			// A damaged user settings file is removed before the settings are first read; then the
			// settings are upgraded from an earlier version and the working folders and proxy are filled in.
			new UserSettingsIntegrityValidator().EnsureUserSettingsIntegrity();
			var settingsRepository = new ControlPanelSettingsRepository();
			settingsRepository.EnsureSettingsInitialized();

			var collector = new ControlPanelPrivacyAgreementConsentCollector(
				new PrivacyAgreementDialogService(this),
				settingsRepository);

			// The collection key is read from the application settings entry "CurrentCollection";
			// here the collection only picks the accent color at the end.
			var collection = ProductService.Instance.GetProductCollection(ConfigurationManager.AppSettings["CurrentCollection"]);

			// The same collector object is also given to the navigation controller, so both paths
			// share one consent source.
			RuntimeServiceClient.Instance.DownloadsService.SetPrivacyAgreementConsentProvider(collector);

            var dependencyContainer = DependenciesContainer.Instance;
			dependencyContainer.RegisterType<IPrerequisitesHelper, PrerequisitesHelper>();
			dependencyContainer.RegisterType<IInstallPackageFiltrator, InstallPackageFiltrator>();
			dependencyContainer.RegisterType<IPackageDiskSpaceEstimationHelper, DiskSpaceEstimationHelper>();
			dependencyContainer.RegisterType<IActionDiskSpaceEstimationHelper, DiskSpaceEstimationHelper>();
			dependencyContainer.RegisterType<IPackageRetriever, PackageRetriever>();
			dependencyContainer.RegisterType<IPackageEstimationRetriever, PackageEstimationRetriever>();

            dependencyContainer.RegisterType<INuGetConfigurationOperator, NuGetConfigurationOperator>();
            dependencyContainer.RegisterType<INuGetConfigMigrationOperator, NuGetV3MigrationOperator>();

			// The generic type is inferred from the field types, so these go in under their
			// interfaces, whichever implementation was built.
			dependencyContainer.RegisterInstance(packageSourceProvider);
			dependencyContainer.RegisterInstance(packageSourceRepository);
            dependencyContainer.RegisterInstance<IInstallerDialogService>(installerDialogService);
            dependencyContainer.RegisterInstance<IGenericDialogService>(genericDialogService);
            dependencyContainer.RegisterInstance<IErrorSummaryDialogService>(errorSummaryDialogService);
            dependencyContainer.RegisterInstance<IEstimationDetailsDialogService>(estimationDetailsDialogService);
            dependencyContainer.RegisterInstance(shutdownHandler);
            dependencyContainer.RegisterInstance(selfUpdateProvider);
            // The same dispatcher is also passed directly to MainWindowViewModel below.
            dependencyContainer.RegisterInstance(System.Windows.Application.Current.Dispatcher);
            dependencyContainer.RegisterInstance<IFieldRepository>(FieldRepository.Instance);
            dependencyContainer.RegisterInstance<IInstallationStateDetector>(cache);
            dependencyContainer.RegisterInstance<SettingsRepository>(settingsRepository);
            dependencyContainer.RegisterInstance(RuntimeServiceClient.Instance);

            // The repository receives the container only after every registration above, so all of
            // them are in place before navigation starts.
            var viewModelRespository = new PageViewModelRepository(dependencyContainer);
            var controller = new NavigationController(viewModelRespository, collector);
            controller.MinimizeRequested += OnMinimizeRequested;
			DataContext = new MainWindowViewModel(controller, genericDialogService, System.Windows.Application.Current.Dispatcher, settingsRepository);

			// Runs after DataContext is set, so the first page is shown through a view model the
			// window is already bound to.
			controller.NavigateToInitialPage();

            var collectionColor = new CollectionColorHelper().GetCollectionColor(collection);
            // Replaces the application-wide resource under this key with a brush of the
            // collection's color.
            System.Windows.Application.Current.Resources["CollectionColorBrush"] = new SolidColorBrush(collectionColor);
		}

        private void LaunchUrlExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is not a string becomes null and is passed on as is.
            var url = e.Parameter as string;

            BrowserService.Instance.TryOpenUrl(url);
        }
		
        private void OnMinimizeRequested(object sender, EventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

		private void InitializePackageSourceRepository()
		{
			try
			{
				var factory = new PackageSourceProviderFactory();
				packageSourceProvider = factory.GetCurrentUserPackageSourceProvider();
				packageSourceRepository = new PackageSourceRepository(packageSourceProvider);
			}
			catch (Exception ex)
			{
				// Null-object fallbacks let startup go on even when the NuGet configuration can't
				// be read.
				packageSourceProvider = new PackageSourceProviderNullObject();
				packageSourceRepository = new PackageSourceRepositoryNullObject();
				SafeSendPackageSourceRepositoryError(ex);
			}
		}

		/// <summary>
		/// Any exception thrown while starting the report is swallowed so that reporting can't
		/// abort window construction. The returned call is not awaited, so only failures raised
		/// before it returns reach the catch.
		/// </summary>
		private void SafeSendPackageSourceRepositoryError(Exception ex)
		{
			try
			{
				var reporter = new HandledErrorMetricsReporter();
				reporter.ReportAsync(ex, "NuGetConfigurationOperatorError");
			}
			catch
			{
				// Do nothing
			}
		}
	}
}
