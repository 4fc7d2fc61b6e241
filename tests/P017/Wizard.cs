/*
 * Builds the web installer's start state without any window: it writes an installer configuration,
 * a two-product collection and its releases through ServicesStandIn, starts a session and loads
 * that collection. It then replaces the user's NuGet.Config with one listing no sources and
 * registers the collection, the shared singletons and the type mappings in a Unity container. A
 * PageViewModelRepository is made over that container. The object is itself registered as all six
 * dialog services, so every dialog a page raises lands here: it is recorded in Shown and answered
 * with Answer. ForgetFetched clears cached service fields at load and on Dispose, so one test's
 * data never reaches the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Estimation;
using Telerik.CommonInstaller.Application.Estimation.DiskCost;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.NuGet;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Privacy;
using Telerik.CommonInstaller.Tests.Services;
using Telerik.CommonInstaller.WebInstaller.ViewModels;
using Telerik.NuGet.Configuration;

namespace Telerik.CommonInstaller.Tests.P017
{
    /// <summary>
    /// The web installer as its MainWindow wires it (a window, which Mono cannot make): the collection named by
    /// CurrentCollection from the stand-in, the shared services in a container, and the page repository over it.
    /// The dialogs are windows too, so the dialog services here answer as a user would and count what they show.
    /// </summary>
    internal sealed class Wizard : IDisposable, IInstallerDialogService, IErrorReportDialogService, IEstimationDetailsDialogService,
        ITroubleshootingDialogService, IBlockingIssuesInfoDialogService, IPrivacyAgreementDialogService
    {
        /// <summary>
        /// Used both as the name of the configuration file written under configurations/ and as the
        /// code passed to StartSession and GetProductCollection, so all three stay in step.
        /// </summary>
        public const string CollectionCode = "WEBINSTALLER";
        /// <summary>
        /// Item 1 of the collection, written as selected and "Required"; its release is the only
        /// one whose metadata names input fields.
        /// </summary>
        public const string DemosProduct = "DEMOPROD";
        /// <summary>
        /// Item 2, written unselected and "Suggested", with no input fields.
        /// </summary>
        public const string OtherProduct = "OTHERPROD";

        /// <summary>
        /// All elements are empty except two input fields and two global features: the
        /// FeatureSetInput "demoFeatures", whose optional DemoFiles feature maps to the global
        /// feature Demos, and the SqlServerInput "demoDatabase". A product gets these only when its
        /// Msi metadata lists their ids.
        /// </summary>
        private const string Installers = "<InstallersInfo><Prerequisites/><RetryCount>1</RetryCount><AdditionalSoftwareList/><Packages/><Installers/>" +
            "<InputFields>" +
            "<FeatureSetInput Id=\"demoFeatures\"><FeatureSet><Feature FeatureId=\"Main\"><Feature FeatureId=\"DemoFiles\" GlobalFeatureId=\"Demos\" IsOptional=\"true\"/></Feature></FeatureSet></FeatureSetInput>" +
            "<SqlServerInput Id=\"demoDatabase\" ServerAddressProperty=\"DEMOSQLSERVER\"/>" +
            "</InputFields><PostInstallActions/><Detections/>" +
            "<GlobalFeatures><GlobalFeature Id=\"Demos\" DisplayName=\"Demos\" Order=\"1\"/><GlobalFeature Id=\"DesktopShortcuts\" DisplayName=\"Desktop shortcuts\" Order=\"2\"/></GlobalFeatures>" +
            "<InstallerTimeEstimates/></InstallersInfo>";

        /// <summary>
        /// The order matters: the collection must be loaded before the container is built, because
        /// it is registered as an instance rather than resolved.
        /// </summary>
        public Wizard()
        {
            // Also starts the session for CollectionCode as a side effect.
            var collection = LoadCollection();

            // One instance is used three times: it is registered under its concrete type and under
            // IRuntimeServiceClient, and it is handed to HandledErrorMetricsReporter.
            var runtimeService = RuntimeServiceClient.Instance;
            // The user's NuGet.Config, without the vendor's package source.
            string nuGetConfig = Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".nuget", "NuGet", "NuGet.Config");
            // File.WriteAllText throws DirectoryNotFoundException if the folder is missing, so the
            // folder is created first; this does nothing if it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(nuGetConfig));
            // Overwrites any existing file with one that has an empty packageSources. It is
            // written before the provider on the next line is created, and the options page's
            // NuGet customization relies on no source being present.
            File.WriteAllText(nuGetConfig, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><packageSources/></configuration>");
            var packageSourceProvider = new PackageSourceProviderFactory().GetCurrentUserPackageSourceProvider();
            // Given this object as its dialog service, so any privacy prompt goes to
            // ShowPrivacyAgreementDialog below, which accepts it.
            this.ConsentCollector = new PrivacyAgreementConsentCollector(this);
            // RegisterInstance without a type argument registers under the value's own runtime
            // type, and with one under that interface. RegisterType mappings get Unity's default
            // transient lifetime, a new object per resolve. The exception is IProductCodeService,
            // which ContainerControlledLifetimeManager turns into one
            // WebInstallerProductSelectionViewModel per container.
            this.Container = new UnityContainer()
                .RegisterInstance(new ShutdownHandler())
                .RegisterInstance<IInstallerDialogService>(this)
                .RegisterInstance<IErrorReportDialogService>(this)
                .RegisterInstance<IEstimationDetailsDialogService>(this)
                .RegisterInstance(Dispatcher.CurrentDispatcher)
                .RegisterInstance(collection)
                .RegisterInstance<IFieldRepository>(FieldRepository.Instance)
                .RegisterInstance(new HandledErrorMetricsReporter(runtimeService))
                .RegisterInstance(NoVisualStudio())
                .RegisterInstance(runtimeService)
                .RegisterInstance<IRuntimeServiceClient>(runtimeService)
                .RegisterInstance<ITroubleshootingDialogService>(this)
                .RegisterInstance<IBlockingIssuesInfoDialogService>(this)
                .RegisterInstance<IInstallationStateDetector>(new InstallationStateCache())
                .RegisterInstance<IPrivacyAgreementConsentCollector>(this.ConsentCollector)
                .RegisterInstance<IPackageSourceProvider>(packageSourceProvider)
                .RegisterInstance<IPackageSourceRepository>(new PackageSourceRepository(packageSourceProvider))
                .RegisterType<IPrerequisitesHelper, PrerequisitesHelper>()
                .RegisterType<IInstallPackageFiltrator, InstallPackageFiltrator>()
                .RegisterType<IPackageDiskSpaceEstimationHelper, DiskSpaceEstimationHelper>()
                .RegisterType<IActionDiskSpaceEstimationHelper, DiskSpaceEstimationHelper>()
                .RegisterType<IPackageRetriever, PackageRetriever>()
                .RegisterType<IPackageEstimationRetriever, PackageEstimationRetriever>()
                .RegisterType<INuGetConfigurationOperator, NuGetConfigurationOperator>()
                .RegisterType<INuGetConfigMigrationOperator, NuGetV3MigrationOperator>()
                .RegisterType<IProductCodeService, WebInstallerProductSelectionViewModel>(new ContainerControlledLifetimeManager());
            // Built last, so it sees every registration above.
            this.Pages = new PageViewModelRepository(this.Container);
        }

        /// <summary>
        /// Exposed so tests can resolve registered instances and BuildUp view models they construct
        /// themselves.
        /// </summary>
        public IUnityContainer Container { get; private set; }

        public PageViewModelRepository Pages { get; private set; }

        public PrivacyAgreementConsentCollector ConsentCollector { get; private set; }

        /// <summary>
        /// Resets the same cached fields as at load, so the next test's Wizard fetches its own
        /// configuration and control panel release.
        /// </summary>
        public void Dispose()
        {
            // Runs again at the start of every LoadCollection, so a reset is not lost if a Dispose
            // is skipped.
            ForgetFetched();
        }

        /// <summary>What the user answers to a dialog with options.</summary>
        public DialogOption Answer { get; set; }

        /// <summary>
        /// One entry per dialog, in call order; repeats are kept, so a test can count them.
        /// </summary>
        public List<string> Shown { get; } = new List<string>();

        /// <summary>
        /// The message is ignored; only the title is recorded.
        /// </summary>
        public void ShowDialog(string title, string message)
        {
            this.Shown.Add(title);
        }

        /// <summary>
        /// Returns Answer, which is default(DialogOption) until a test sets it.
        /// </summary>
        public DialogOption ShowDialog(string title, string message, IList<DialogOption> options)
        {
            this.Shown.Add(title);
            return this.Answer;
        }

        /// <summary>
        /// The exception text is not recorded; only the title is.
        /// </summary>
        public DialogOption ShowDialog(string title, string message, string exceptionMessage, string exceptionDetails, IList<DialogOption> options)
        {
            this.Shown.Add(title);
            return this.Answer;
        }

        /// <summary>
        /// Records the requested dialog type's name instead of the title, so tests assert on the
        /// kind of dialog.
        /// </summary>
        public DialogOption ShowDialog(string title, string message, IList<DialogOption> options, RequestedDialogType requestedDialogType)
        {
            this.Shown.Add(requestedDialogType.ToString());
            return this.Answer;
        }

        /// <summary>
        /// Each of the next dialogs records a fixed name, since they have no title parameter.
        /// </summary>
        public void ShowErrorReportPreview(IList<ProductInstallationErrorInfo> errorReports)
        {
            this.Shown.Add("ErrorReportPreview");
        }

        public void ShowEstimationDetailsDialog(EstimationDetailsWindowViewModel viewModel)
        {
            this.Shown.Add("EstimationDetails");
        }

        public void ShowTroubleshootingDialog(IList<IErrorTroubleshootingGuide> items)
        {
            this.Shown.Add("Troubleshooting");
        }

        public void ShowBlockingIssuesInfoDialog(BlockingIssuesInfoViewModel viewModel)
        {
            this.Shown.Add("BlockingIssues");
        }

        /// <summary>
        /// Answers as a consenting user would. The command is executed with a null parameter, and
        /// the view model does the rest.
        /// </summary>
        public void ShowPrivacyAgreementDialog(PrivacyAgreementDialogViewModel viewModel)
        {
            this.Shown.Add("PrivacyAgreement");
            viewModel.AcceptPrivacyAgreementCommand.Execute(null);
        }

        /// <summary>
        /// The collection as App's start and MainWindow load it: the session started for the CurrentCollection
        /// code, then the product service's collection (two products, one with demos that need a SQL Server),
        /// with the control panel's own release beside them.
        /// </summary>
        private static ProductCollection LoadCollection()
        {
            // Reading the property makes its getter run before any file is written; KeepAlive only
            // keeps the value from being discarded as unused.
            GC.KeepAlive(ServicesStandIn.RuntimeServiceClient);
            // The path matches the file listed in the InstallerConfiguration release below.
            ServicesStandIn.Write("files/InstallersInfo.xml", Installers);
            // Item builds each collection entry; see its comment for an example.
            ServicesStandIn.Write("configurations/" + CollectionCode + ".json",
                "{\"Code\":\"" + CollectionCode + "\",\"Name\":\"Web collection\",\"ActivationEmailTemplates\":[\"activation\"],\"AdditionalInfo\":{}," +
                "\"Items\":[" + Item(1, DemosProduct, "Product with demos", true, "Required") + "," + Item(2, OtherProduct, "Other product", false, "Suggested") + "]}");
            // Three MSI releases: the two products and "CP", which the tests expect as the control
            // panel release. They are followed by the InstallerConfiguration release, whose only
            // file is InstallersInfo.xml.
            ServicesStandIn.Write("releases.json", "[" +
                Release("b0000000-0000-0000-0000-000000000001", DemosProduct, Msi("Product with demos", 1, "<Id>demoFeatures</Id><Id>demoDatabase</Id>")) + "," +
                Release("b0000000-0000-0000-0000-000000000002", OtherProduct, Msi("Other product", 2, string.Empty)) + "," +
                Release("b0000000-0000-0000-0000-000000000003", "CP", Msi("Control panel", 3, string.Empty)) + "," +
                "{\"ReleaseId\":\"b0000000-0000-0000-0000-000000000009\",\"ProductCode\":\"InstallerConfiguration\",\"DownloadType\":\"Free\",\"ReleaseDate\":\"2030-01-01T00:00:00Z\"," +
                "\"Files\":[{\"Id\":\"c0000000-0000-0000-0000-000000000009\",\"Name\":\"InstallersInfo.xml\"}]}]");

            // Must run before StartSession, so a configuration or control panel release cached by
            // an earlier test is not reused for this session.
            ForgetFetched();
            SessionService.Instance.StartSession(CollectionCode);
            return ProductService.Instance.GetProductCollection(CollectionCode);
        }

        /// <summary>
        /// The installer configuration and the control panel's release are fetched once a process: another
        /// test's may be held already, and this one's must not stay for the others.
        /// </summary>
        private static void ForgetFetched()
        {
            // Private members reached by name: if either is renamed, GetField returns null and
            // SetValue throws NullReferenceException. The first is an instance field on the
            // singleton, the second a static field, hence the null target.
            typeof(ConfigurationInfoService).GetField("installersInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ConfigurationInfoService.Instance, null);
            typeof(UtilityProductService).GetField("isControlPanelProductRetrieved", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        /// <summary>
        /// Visual Studio's setup COM class can't be made on Mono (PlatformNotSupportedException, where a Windows
        /// machine without Visual Studio answers "class not registered" and the wrapper finds none): the wrapper
        /// here is the one such a machine has, with no Visual Studio found.
        /// </summary>
        private static VisualStudioWrapper NoVisualStudio()
        {
            // GetUninitializedObject runs no constructor, so every field of the wrapper keeps its
            // default value (null, zero or false).
            return (VisualStudioWrapper)FormatterServices.GetUninitializedObject(typeof(VisualStudioWrapper));
        }

        /// <summary>
        /// Plain concatenation with no escaping, so names must not contain quotes or backslashes.
        /// Item(2, OtherProduct, "Other product", false, "Suggested") yields
        /// {"ProductId":2,"ProductCode":"OTHERPROD","Name":"Other
        /// product","Selected":false,"Type":"Suggested","AdditionalInfo":{}}.
        /// </summary>
        private static string Item(int id, string code, string name, bool selected, string type)
        {
            return "{\"ProductId\":" + id + ",\"ProductCode\":\"" + code + "\",\"Name\":\"" + name + "\",\"Selected\":" + (selected ? "true" : "false") +
                ",\"Type\":\"" + type + "\",\"AdditionalInfo\":{}}";
        }

        /// <summary>
        /// The file id is the release id with every 'b' replaced by 'c'. The file is named after
        /// the product code with ".msi" and given Size 1048576 (1 MiB). JsonConvert.ToString quotes
        /// and escapes the Msi XML, so it is embedded as one JSON string.
        /// </summary>
        private static string Release(string id, string code, string userData)
        {
            return "{\"ReleaseId\":\"" + id + "\",\"ProductCode\":\"" + code + "\",\"DownloadType\":\"Free\",\"ReleaseDate\":\"2024-01-01T00:00:00Z\"," +
                "\"DevelopmentStage\":\"GeneralAvailability\",\"Version\":{\"Title\":\"2024.1\",\"SemVer\":\"2024.1.0\"}," +
                "\"Files\":[{\"Id\":\"" + id.Replace('b', 'c') + "\",\"Name\":\"" + code + ".msi\",\"Size\":1048576,\"UserData\":" +
                Newtonsoft.Json.JsonConvert.ToString(userData) + "}]}";
        }

        /// <summary>
        /// The number becomes the last digit of both codes: Msi("Control panel", 3, string.Empty)
        /// gives ProductCode d0000000-0000-0000-0000-000000000003 and UpgradeCode
        /// e0000000-0000-0000-0000-000000000003. RequiredSpaceEstimate is 2097152 bytes (2 MiB),
        /// and the given fields go inside InputFields.
        /// </summary>
        private static string Msi(string name, int number, string fields)
        {
            return "<Msi Name=\"" + name + "\" ProductCode=\"d0000000-0000-0000-0000-00000000000" + number +
                "\" UpgradeCode=\"e0000000-0000-0000-0000-00000000000" + number + "\" VersionString=\"1.0.0\" RequiredSpaceEstimate=\"2097152\">" +
                "<RelatedInstallersUpgradeCodes/><Prerequisites/><InputFields>" + fields + "</InputFields><AdditionalSoftware/><PostInstallActions/></Msi>";
        }
    }
}
