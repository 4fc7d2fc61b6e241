/*
 * Builds the control panel's main window and wires the application together at startup. The
 * constructor creates dialog services bound to this window, a shutdown handler and a self-update
 * provider. It registers them, along with further helper types, in the shared dependency
 * container. It then builds the page view-model repository and navigation controller from that
 * container. The window's data context becomes a MainWindowViewModel over the navigation
 * controller, and navigation starts only after everything is registered. Two handlers open a URL
 * passed as a command parameter and minimize the window when navigation asks for it.
 */
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.Estimation;
using Telerik.CommonInstaller.Application.Estimation.DiskCost;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.ControlPanel.Dialogs;
using Telerik.CommonInstaller.ControlPanel.Dialogs.Interfaces;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.ControlPanel.Navigation;
using Telerik.CommonInstaller.ControlPanel.UserSettings;
using Telerik.CommonInstaller.ControlPanel.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Unity;

namespace Telerik.CommonInstaller.ControlPanel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(Action shutDownAction)
        {
            this.InitializeComponent();

            var installerDialogService = new InstallerDialogService(this);
            var genericDialogService = new GenericDialogService(this);
            var errorSummaryService = new ErrorSummaryDialogService(this);
            var detailsDialogService = new EstimationDetailsDialogService(this);

            var shutdownHandler = new ShutdownHandler();
            // Closing the window is routed through the shutdown handler, which receives the
            // cancelable event args and so can stop the close.
            this.Closing += (s, args) => shutdownHandler.RequestShutdown(args);

            var selfUpdateProvider = new SelfUpdateProvider(shutDownAction, genericDialogService);

            var settingsRepository = new ControlPanelSettingsRepository();

            var container = DependenciesContainer.Instance;
            // RegisterInstance entries are shared objects, while RegisterType entries are built by
            // the container on each resolve; DiskSpaceEstimationHelper serves two interfaces, so
            // each resolve may get a separate instance.
            container
                .RegisterInstance<IInstallerDialogService>(installerDialogService)
                .RegisterInstance<IGenericDialogService>(genericDialogService)
                .RegisterInstance<IErrorSummaryDialogService>(errorSummaryService)
                .RegisterInstance<IEstimationDetailsDialogService>(detailsDialogService)
                .RegisterInstance(shutdownHandler)
                .RegisterInstance(selfUpdateProvider)
                .RegisterInstance(System.Windows.Application.Current.Dispatcher)
                .RegisterInstance<IFieldRepository>(FieldRepository.Instance)
                .RegisterInstance<IInstallationStateDetector>(new InstallationStateDetector())
                .RegisterInstance<SettingsRepository>(settingsRepository)
                .RegisterType<IActionDiskSpaceEstimationHelper, DiskSpaceEstimationHelper> ()
                .RegisterType<IPackageDiskSpaceEstimationHelper, DiskSpaceEstimationHelper>()
                .RegisterType<IInstallPackageFiltrator, InstallPackageFiltrator>()
                .RegisterType<IPackageRetriever, PackageRetriever>()
                .RegisterType<IPrerequisitesHelper, PrerequisitesHelper>()
                .RegisterType<IPackageEstimationRetriever, PackageEstimationRetriever>();

            // Registration must be complete before this point, since the repository is given the
            // populated container.
            var pageViewModelRepository = new PageViewModelRepository(container);
            var navigationController = new NavigationController(pageViewModelRepository);
            navigationController.MinimizeRequested += this.OnMinimizeRequested;

            this.DataContext = new MainWindowViewModel(
                navigationController,
                genericDialogService,
                System.Windows.Application.Current.Dispatcher,
                settingsRepository);

            // Called last, once the container, event handlers and data context are all set up.
            navigationController.NavigateToInitialPage();
        }

        private void LaunchUrlExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is cast with as, so a non-string parameter reaches TryOpenUrl as null.
            string url = e.Parameter as string;
            BrowserService.Instance.TryOpenUrl(url);
        }

        private void OnMinimizeRequested(object sender, EventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
    }
}
