/*
 * Builds the state of the products options page. It turns each product action into a
 * ProductPreviewViewModel and sorts these into customization sections: demos, desktop shortcuts,
 * IDE integration, report server and Srd. The constructor builds the sections with defaults, and
 * each later Initialize call rebuilds them, carrying over the shortcut choice, the report server
 * expansion and the two bitness modes from the sections it replaces. The NuGet section is made
 * once, through Unity injection, and survives rebuilds. When the user moves forward, the base
 * check runs first, then the SQL fields of the selected demos are validated. A feature selection
 * change on any product recomputes the estimate.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.NuGet;
using Telerik.CommonInstaller.Application.UserSettings;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.SystemWrappers.OperatingSystem;
using Telerik.CommonInstaller.WebInstaller.Controls.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public class ProductsOptionsPageViewModel : ProductsPreviewPageViewModelBase
    {
        /// <summary>
        /// Kept so that Initialize can call the base Initialize again with the same navigation
        /// targets.
        /// </summary>
        private readonly NavigationEventArgsBase previousStep;
        private readonly NavigationEventArgsBase nextStep;
        /// <summary>
        /// Set once in the constructor and used as the bitness fallback whenever the report server
        /// section has no configuration field.
        /// </summary>
        private readonly BitnessMode osBitness;
        /// <summary>
        /// Receives the SQL server of every demo whose field passes validation.
        /// </summary>
        private readonly ISettingsRepository settingsRepository;

        public ProductsOptionsPageViewModel(IList<InstallActionBase> productActions,
            NavigationEventArgsBase previousStep,
            NavigationEventArgsBase nextStep,
            string nextStepLabel,
            string customizationText,
            IDictionary<string, string> additionalInfo) : base(productActions, previousStep, nextStep, additionalInfo)
        {
            this.previousStep = previousStep;
            this.nextStep = nextStep;
            NextStepLabel = nextStepLabel;
            CustomizationText = customizationText;

            // Default for both report server bitness modes: X64 on a 64-bit OS, otherwise
            // X86.
            this.osBitness = GetOSBitness();
            // Created directly here, not injected, so tests or callers cannot substitute it.
            this.settingsRepository = new SettingsRepository();

            // The first build turns desktop shortcuts on and leaves the report server section
            // collapsed.
            InitializeCustomizationViewModels(
                shouldCreateDesktopShortcuts: true,
                isReportServerConfigurationExpanded: false,
                reportServerConfigurationServiceAgentMode: this.osBitness,
                reportServerConfigurationAppPoolMode: this.osBitness);
        }

        public DemosCustomizationViewModel DemosCustomizationViewModel { get; private set; }

        public DesktopShortcutsCustomizationViewModel DesktopShortcutsCustomizationViewModel { get; private set; }

        public VisualStudioIntegrationCustomizationViewModel VisualStudioIntegrationCustomizationViewModel { get; private set; }

        public ReportServerCustomizationViewModel ReportServerCustomizationViewModel { get; private set; }

        public SrdCustomizationViewModel SrdCustomizationViewModel { get; private set; }

        public NuGetConfigCustomizationViewModel NuGetConfigCustomizationViewModel { get; private set; }

        public string NextStepLabel { get; private set; }

        public string CustomizationText { get; private set; }

        /// <summary>
        /// Only four sections are checked here. The desktop shortcuts and NuGet sections never make
        /// this true on their own.
        /// </summary>
        public bool ShouldShowCustomizations
        {
            get
            {
                return this.DemosCustomizationViewModel.ShouldShowCustomization
                    || this.VisualStudioIntegrationCustomizationViewModel.ShouldShowCustomization
                    || this.ReportServerCustomizationViewModel.ShouldShowCustomization
                    || this.SrdCustomizationViewModel.ShouldShowCustomization;
            }
        }

        /// <summary>
        /// Replaces every section for a new product list while keeping what the user chose. It
        /// reads the current sections, so it depends on the constructor having built them.
        /// </summary>
        public void Initialize(IList<InstallActionBase> productActions)
        {
            base.Initialize(productActions, previousStep, nextStep);

            bool? shouldCreateDesktopShortcuts = this.DesktopShortcutsCustomizationViewModel.ShouldCreateDesktopShortcuts;
            // These defaults match the constructor's values. They are kept when the outgoing
            // report server section has no configuration field, which happens when there is no
            // report server product or that product lacks the field.
            bool? isReportServerConfigurationExpanded = false;
            BitnessMode? reportServerConfigurationServiceAgentMode = this.osBitness;
            BitnessMode? reportServerConfigurationAppPoolMode = this.osBitness;

            // Only a section that has a configuration field passes on its expansion state and its
            // chosen modes. For example, a user who picked X86 on a 64-bit OS keeps X86 after the
            // rebuild.
            if (this.ReportServerCustomizationViewModel.ReportServerConfigurationFieldViewModel != null)
            {
                isReportServerConfigurationExpanded = this.ReportServerCustomizationViewModel.IsExpanded;
                reportServerConfigurationServiceAgentMode = this.ReportServerCustomizationViewModel.ReportServerConfigurationFieldViewModel.ServiceAgentMode64Bit;
                reportServerConfigurationAppPoolMode = this.ReportServerCustomizationViewModel.ReportServerConfigurationFieldViewModel.AppPoolMode64Bit;
            }

            InitializeCustomizationViewModels(
                shouldCreateDesktopShortcuts.Value,
                isReportServerConfigurationExpanded.Value,
                reportServerConfigurationServiceAgentMode.Value,
                reportServerConfigurationAppPoolMode.Value);
        }

        /// <summary>
        /// Unity calls this on every build-up of the page; the feed option is made once, so the
        /// user's choice stays when the page is shown again. The sign-in page sets the feed up.
        /// </summary>
        [InjectionMethod]
        public void InitializeNuGetConfigCustomization(INuGetConfigurationOperator nuGetConfigurationOperator, INuGetConfigMigrationOperator nuGetConfigMigrationOperator)
        {
            // The null check makes repeated build-ups keep the first instance and the choice the
            // user made in it.
            if (this.NuGetConfigCustomizationViewModel == null)
            {
                // Starts with no products and collapsed, so it does not depend on the product list
                // that the other sections are rebuilt from.
                this.NuGetConfigCustomizationViewModel = new NuGetConfigCustomizationViewModel(new List<ProductPreviewViewModel>(), false, nuGetConfigurationOperator, nuGetConfigMigrationOperator);
            }
        }

        /// <summary>
        /// Called once per rebuild, so a subclass can supply another retriever that every product
        /// view model of that rebuild shares.
        /// </summary>
        protected virtual IGlobalFeaturesRetriever CreateGlobalFeaturesRetriever()
        {
            return new GlobalFeaturesRetriever();
        }

        /// <summary>
        /// SQL validation, and any dialog it shows, runs only when the base check already allows
        /// navigation.
        /// </summary>
        protected override bool CheckShouldNavigateToNextPage()
        {
            bool shouldNavigate = base.CheckShouldNavigateToNextPage();
            if (shouldNavigate)
            {
                shouldNavigate = this.ValidateSqlFields();
            }

            return shouldNavigate;
        }

        /// <summary>
        /// The base fields are refreshed first, then the SQL fields of selected demos, then the
        /// report server field if one exists.
        /// </summary>
        protected override void UpdateFields()
        {
            base.UpdateFields();

            this.UpdateSqlFields();
            this.UpdateReportServerConfigurationFields();
        }


        /// <summary>
        /// Each call creates new product view models and new objects for five sections. Demos get
        /// the products that have a DemosFeatureViewModel, shortcuts get those with
        /// HasDesktopShortcutsFeature, and IDE integration gets those with at least one integration
        /// feature. The report server and Srd sections get the full list and find their product by
        /// code.
        /// </summary>
        private void InitializeCustomizationViewModels(
            bool shouldCreateDesktopShortcuts,
            bool isReportServerConfigurationExpanded,
            BitnessMode reportServerConfigurationServiceAgentMode,
            BitnessMode reportServerConfigurationAppPoolMode)
        {
            var productViewModels = InitializeProductsViewModels();

            var productsWithDemos = productViewModels.Where(x => x.DemosFeatureViewModel != null).ToList();
            this.DemosCustomizationViewModel = new DemosCustomizationViewModel(productsWithDemos, false);

            var productsWithDesktopShortcutsOption = productViewModels.Where(x => x.HasDesktopShortcutsFeature).ToList();
            this.DesktopShortcutsCustomizationViewModel = new DesktopShortcutsCustomizationViewModel(productsWithDesktopShortcutsOption);
            this.DesktopShortcutsCustomizationViewModel.ShouldCreateDesktopShortcuts = shouldCreateDesktopShortcuts;

            var productsWithVisualStudioIntegrationOptions = productViewModels.Where(x => x.VisualStudioIntegrationFeaturesViewModels.Count > 0).ToList();
            this.VisualStudioIntegrationCustomizationViewModel = new VisualStudioIntegrationCustomizationViewModel(productsWithVisualStudioIntegrationOptions, false);

            this.ReportServerCustomizationViewModel = new ReportServerCustomizationViewModel(productViewModels, reportServerConfigurationServiceAgentMode, reportServerConfigurationAppPoolMode, isReportServerConfigurationExpanded);

            this.SrdCustomizationViewModel = new SrdCustomizationViewModel(productViewModels, false);
        }

        private IList<ProductPreviewViewModel> InitializeProductsViewModels()
        {
            var globalFeaturesRetriever = CreateGlobalFeaturesRetriever();

            var productViewModels = new List<ProductPreviewViewModel>();

            // One view model is made per action, in the order of the base's ProductActions, and
            // each is subscribed so that its feature changes update the estimate.
            foreach (var action in base.ProductActions)
            {
                var productViewModel = new ProductPreviewViewModel(action, globalFeaturesRetriever);
                productViewModel.FeatureSelectionChanged += this.OnFeatureSelectionChanged;
                productViewModels.Add(productViewModel);
            }

            return productViewModels;
        }

        private void OnFeatureSelectionChanged(object sender, System.EventArgs args)
        {
            this.UpdateEstimation();
        }

        #region SqlFields
        /// <summary>
        /// Returns false to stay on the page. Errors marked IgnoreValidationError only produce a
        /// Cancel/Proceed dialog; any other error shows a plain error dialog and blocks
        /// navigation. With several failing products the messages are all listed, but the exception
        /// message and details are those of the last one.
        /// </summary>
        private bool ValidateSqlFields()
        {
            bool hasValidationError = false;
            var errorBuilder = new System.Text.StringBuilder();
            var exceptionMessage = string.Empty;
            var exceptionDetails = string.Empty;
            // Only products with demos are listed here. A demo that is not selected, or does not
            // require SQL Server, is skipped entirely.
            foreach (var productViewModel in this.DemosCustomizationViewModel.Products)
            {
                if (productViewModel.DemosFeatureViewModel.IsSelected &&
                    productViewModel.DemosFeatureViewModel.RequiresSqlServer)
                {
                    productViewModel.DemosFeatureViewModel.SqlServerFieldViewModel.Validate();
                    if (productViewModel.DemosFeatureViewModel.SqlServerFieldViewModel.ContainsErrors)
                    {
                        // Only an error not marked as ignorable sets the blocking flag. Every
                        // error, ignorable or not, still adds its message line.
                        if (!productViewModel.DemosFeatureViewModel.SqlServerFieldViewModel.IgnoreValidationError)
                        {
                            hasValidationError = true;
                        }
                        string fieldError = $"{productViewModel.Name} demos: {productViewModel.DemosFeatureViewModel.SqlServerFieldViewModel.Error}";
                        errorBuilder.AppendLine(fieldError);

                        exceptionMessage = productViewModel.DemosFeatureViewModel.SqlServerFieldViewModel.SQLErrorExceptionMessage;
                        exceptionDetails = productViewModel.DemosFeatureViewModel.SqlServerFieldViewModel.SQLErrorExceptionDetails;
                    }
                    else
                    {
                        // A server that passes validation is recorded right away, even if another
                        // product then fails and navigation is blocked.
                        this.settingsRepository.AddLocalDBInstance(productViewModel.DemosFeatureViewModel.SqlServerFieldViewModel.SqlServer);
                    }
                }
            }

            string errorMessage = errorBuilder.ToString();
            bool noErrorMessage = string.IsNullOrEmpty(errorMessage);
            // With only ignorable errors, the Cancel/Proceed dialog appears, and Proceed falls
            // through to true. With one ignorable and one blocking error, the flag is set, so the
            // else branch shows the plain dialog with both lines and returns false.
            if (noErrorMessage == false &&
                !hasValidationError)
            {
                var showSQlErrorDialogResult = this.ShowSqlErrorDialog(errorMessage, exceptionMessage, exceptionDetails, new List<DialogOption> { DialogOption.Cancel, DialogOption.Proceed });
                if (showSQlErrorDialogResult == DialogOption.Cancel)
                {
                    return false;
                }
            }
            else if (noErrorMessage == false)
            {
                this.ShowSqlErrorDialog(errorMessage);
                return false;
            }

            return true;
        }

        private void UpdateSqlFields()
        {
            // Uses the same filter as validation, selected and SQL-requiring demos, so both
            // methods touch the same fields.
            foreach (var productViewModel in this.DemosCustomizationViewModel.Products)
            {
                if (productViewModel.DemosFeatureViewModel.IsSelected &&
                    productViewModel.DemosFeatureViewModel.RequiresSqlServer)
                {
                    productViewModel.DemosFeatureViewModel.SqlServerFieldViewModel.UpdateField();
                }
            }
        }
        #endregion

        #region ReportServerConfigurationFields

        private void UpdateReportServerConfigurationFields()
        {
            // The field is null when there is no report server product or no matching field, so
            // both levels are checked.
            if (this.ReportServerCustomizationViewModel != null &&
                this.ReportServerCustomizationViewModel.ReportServerConfigurationFieldViewModel != null)
            {
                this.ReportServerCustomizationViewModel.ReportServerConfigurationFieldViewModel.UpdateField();
            }
        }

        private BitnessMode GetOSBitness()
        {
            // A 64-bit OS maps to X64; anything else maps to X86.
            return PlatformArchitectureHelper.Is64Bit ? BitnessMode.X64 : BitnessMode.X86;
        }
        #endregion
    }
}
