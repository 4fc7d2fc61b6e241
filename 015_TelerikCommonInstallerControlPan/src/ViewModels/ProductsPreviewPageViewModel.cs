/*
 * Builds the pre-install preview page. It creates one item view model per product action. It also
 * creates optional shared view models for global features, a SQL Server field and a Report Server
 * configuration field, each only when the selected products supply matching data. Initialize is
 * the entry point; the constructor calls it, and it can be called again to rebuild the page. Its
 * order of steps matters: the desktop shortcut choice is read before global features are replaced,
 * and the demos binding writes into the SQL field model. Moving forward validates the SQL field,
 * which can block navigation. Going back resets feature choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.ControlPanel.Dialogs.Interfaces;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.Pages;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.SystemWrappers.OperatingSystem;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class ProductsPreviewPageViewModel : ProductsPreviewPageViewModelBase
    {
        private HandledErrorMetricsReporter handledErrorMetricsReporter;
        private IGlobalFeaturesRetriever globalFeaturesRetriever;

        private readonly NavigationEventArgsBase previousStep;
        /// <summary>
        /// Starts true and carries the user's desktop shortcut choice from one
        /// GlobalFeaturesViewModel to the next when the page is reinitialized.
        /// </summary>
        private bool selectDesktopShortcuts;

        private IList<ProductPreviewItemViewModel> selectedProducts;

        public ProductsPreviewPageViewModel(IList<InstallActionBase> productActions,
                                            NavigationEventArgsBase previousStep, NavigationEventArgsBase nextStep,
                                            IDictionary<string, string> additionalInfo)
            : base(productActions, previousStep, nextStep, additionalInfo)
        {
            this.previousStep = previousStep;
            selectDesktopShortcuts = true;
            Initialize(productActions, nextStep);
        }

        #region Public properties

        public IList<ProductPreviewItemViewModel> SelectedProducts
        {
            get { return selectedProducts; }
            set
            {
                // No equality check here, so every assignment raises the notification, even when
                // the same list is assigned again.
                selectedProducts = value;
                RaisePropertyChanged("SelectedProducts");
            }
        }

        /// <summary>
        /// Gets the SQL server field view model.
        /// </summary>
        public SqlServerFieldViewModel SqlServerFieldViewModel { get; private set; }

        /// <summary>
        /// Gets the ReportServerConfiguration field view model.
        /// </summary>
        public ReportServerConfigurationFieldViewModel ReportServerConfigurationFieldViewModel { get; private set; }

        /// <summary>
        /// Gets the global features view model.
        /// </summary>
        public GlobalFeaturesViewModel GlobalFeaturesViewModel { get; private set; }

        /// <summary>
        /// Determines whether the SQL field should be shown.
        /// </summary>
        public bool ShouldShowSqlServerField
        {
            get { return SqlServerFieldViewModel != null; }
        }

        /// <summary>
        /// Determines whether the Report Server Configuration field should be shown.
        /// </summary>
        public bool ShouldShowReportServerConfigurationField
        {
            // The field stays hidden on a 32-bit platform even when its view model exists.
            get { return ReportServerConfigurationFieldViewModel != null && PlatformArchitectureHelper.Is64Bit; }
        }

        /// <summary>
        /// Determines whether the global features should be shown.
        /// </summary>
        public bool ShouldShowGlobalFeatures
        {
            get
            {
                if (GlobalFeaturesViewModel != null)
                {
                    // Needs more than one product with features. Two such products show the
                    // section; a single one does not.
                    return SelectedProducts.Count(p => p.HasFeatures) > 1;
                }
                return false;
            }
        }

        /// <summary>
        /// Determines whether the desktop shortcuts section should be visible.
        /// </summary>
        public bool ShouldShowDesktopShortcutsSection
        {
            get { return GlobalFeaturesViewModel != null && GlobalFeaturesViewModel.DesktopShortcutsFeatureVisible; }
        }

        public bool ShouldShowExpressSettingsWarning
        {
            // True as soon as any selected product enforces express settings.
            get { return SelectedProducts.Count(p => p.ExpressSettingsEnforced) > 0; }
        }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// This method should be used to completely initialize the view model or to reinitialize it (e.g. for multiple view model instances).
        /// </summary>
        /// <param name="productActions">List of products selected in previous step.</param>
        /// <param name="nextStep">The next step (new InstallationStartedEventArgs).</param>
        public void Initialize(IList<InstallActionBase> productActions, NavigationEventArgsBase nextStep)
        {
            PageName = "ProductsPreviewPage";

            base.Initialize(productActions, previousStep, nextStep);

            // This must run before InitializeGlobalFeatures replaces the model. On a rebuild, the
            // user's current shortcut choice is read from the old model and passed to the new one.
            // On the first call the model is null, so the initial true is kept.
            UpdateSelectDesktopShortcuts();
            // The product items, the global features model and the demos lookup all share this
            // retriever instance.
            globalFeaturesRetriever = new GlobalFeaturesRetriever();
            // This must come before the later steps, which all enumerate SelectedProducts.
            SelectedProducts = GetProductViewModels();
            InitializeGlobalFeatures();
            InitializeSqlServerFieldViewModel();
            InitializeReportServerConfigurationFieldViewModel();
            SetExpandedProduct();
            // This must follow InitializeSqlServerFieldViewModel, because the binding assigns
            // IsSqlServerConfigurationRequired on SqlServerFieldViewModel.
            InitializeDemosToSqlFieldBinding(productActions);
            // Each rebuild creates new item view models, so the handlers are attached to the fresh
            // items.
            SubscribeForProductFeatureChange();
        }

        #endregion Public methods

        protected override bool CheckShouldNavigateToNextPage()
        {
            if (!base.CheckShouldNavigateToNextPage())
            {
                return false;
            }
            // There are four outcomes: no SQL field, or a valid one, passes. An ignorable error
            // asks Cancel or Yes, and only Cancel blocks. Any other error shows the message and
            // blocks.
            if (SqlServerFieldViewModel != null)
            {
                // Validation runs here so that ContainsErrors reflects the current input rather
                // than an earlier state.
                SqlServerFieldViewModel.Validate();
                if (SqlServerFieldViewModel.ContainsErrors)
                {
                    if (SqlServerFieldViewModel.IgnoreValidationError)
                    {
                        if(ShowSqlErrorDialog(SqlServerFieldViewModel.Error, new List<DialogOption> { DialogOption.Cancel, DialogOption.Yes }) == DialogOption.Cancel)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        ShowSqlErrorDialog(SqlServerFieldViewModel.Error);
                        return false;
                    }
                }
            }
            return true;
        }

        protected override void UpdateFields()
        {
            base.UpdateFields();

            // The optional field models are refreshed only when they were created for the current
            // products.
            if (SqlServerFieldViewModel != null)
            {
                SqlServerFieldViewModel.UpdateField();
            }
            if (ReportServerConfigurationFieldViewModel != null)
            {
                ReportServerConfigurationFieldViewModel.UpdateField();
            }
        }

        protected override void NavigateBack(object param)
        {
            // Feature selections made on this page revert to their defaults before the base
            // navigation runs.
            ResetFeatureSelection();
            base.NavigateBack(param);
        }

        private bool UpdateSelectDesktopShortcuts()
        {
            // When there is no global features model or no shortcut feature, the cached value is
            // returned unchanged.
            if (GlobalFeaturesViewModel != null &&
                GlobalFeaturesViewModel.DesktopShortcutsFeatureViewModel != null)
            {
                selectDesktopShortcuts = GlobalFeaturesViewModel.DesktopShortcutsFeatureViewModel.IsSelected;
            }
            return selectDesktopShortcuts;
        }

		private void ResetFeatureSelection()
        {
            var allFeatures = SelectedProducts.SelectMany(p => p.AllFeatures);

            foreach (var feature in allFeatures)
            {
                feature.ResetDefaultSelection();
            }
        }

        private void SubscribeForProductFeatureChange()
        {
            foreach (ProductPreviewItemViewModel productViewModel in SelectedProducts)
            {
                productViewModel.FeatureSelectionChanged += OnFeatureSelectionChanged;
            }
        }

        /// <summary>
        /// Creates the product's view models.
        /// </summary>
        /// <returns>The product's view models.</returns>
        private IList<ProductPreviewItemViewModel> GetProductViewModels()
        {
            var selectedProducts = new List<ProductPreviewItemViewModel>();
            foreach (InstallActionBase action in ProductActions)
            {
                var itemViewModel = new ProductPreviewItemViewModel(action, globalFeaturesRetriever);
                selectedProducts.Add(itemViewModel);
            }
            return selectedProducts;
        }

        private void InitializeDemosToSqlFieldBinding(IList<InstallActionBase> productActions)
        {
            foreach (ProductVersion product in ProductActionsHelper.GetProductVersionsWithSqlServerField(productActions))
            {
                // Items are matched by reference. A product from the helper binds only if it is
                // the same instance an item holds; otherwise it is skipped.
                ProductPreviewItemViewModel viewModel =
                    SelectedProducts.FirstOrDefault(vm => ReferenceEquals(vm.Product, product));
                if (viewModel == null)
                {
                    continue;
                }

                IEnumerable<FeatureViewModel> demosFeatures = GetDemosFeatures(viewModel);
                InitializeDemosToSqlFieldBinding(demosFeatures);
            }
        }

        private void InitializeDemosToSqlFieldBinding(IEnumerable<FeatureViewModel> demosFeatures)
        {
            foreach (FeatureViewModel demosFeature in demosFeatures)
            {
                // The initial requirement comes from the current selection. With several demos
                // features, the last one assigned wins at first. For example, if the first is
                // selected and the second is not, the requirement starts false. After that,
                // whichever feature changed most recently decides.
                SqlServerFieldViewModel.IsSqlServerConfigurationRequired = demosFeature.IsSelected;

                // Each foreach iteration has its own demosFeature variable, so every handler reads
                // the feature it was attached to.
                demosFeature.SelectionChanged += (o, p) =>
                {
                    SqlServerFieldViewModel.IsSqlServerConfigurationRequired = demosFeature.IsSelected;
                };
            }
        }

        /// <summary>
        /// Initializes the SQL server field view model.
        /// </summary>
        private void InitializeSqlServerFieldViewModel()
        {
            // Clearing first means that a rebuild with no SQL fields hides the field rather than
            // keeping the old model.
            SqlServerFieldViewModel = null;

            IEnumerable<ProductVersion> productsWithSqlServerField =
                ProductActionsHelper.GetProductVersionsWithSqlServerField(ProductActions);

            IEnumerable<SqlServerField> sqlServerFields = GetSqlServerField(productsWithSqlServerField);

            // Count() walks the lazy iterator just to test for emptiness. The constructor then
            // receives that same deferred sequence.
            if (sqlServerFields.Count() != 0)
            {
                SqlServerFieldViewModel = new SqlServerFieldViewModel(sqlServerFields);
            }
        }

        private IEnumerable<SqlServerField> GetSqlServerField(IEnumerable<ProductVersion> products)
        {
            foreach (ProductVersion product in products)
            {
                // Fields are filtered by type and flattened across products in product order.
                IEnumerable<SqlServerField> sqlServerFieldsOfCurrentProduct =
                    product.InstallFields.Where(f => f is SqlServerField)
                         .Select(f => f as SqlServerField);

                foreach (var sqlServerField in sqlServerFieldsOfCurrentProduct)
                {
                    yield return sqlServerField;
                }
            }
        }


        /// <summary>
        /// Initializes the report server configuration field view model if possible.
        /// </summary>
        private void InitializeReportServerConfigurationFieldViewModel()
        {
            // Cleared first so that a rebuild without such a field, or a failed creation below,
            // leaves the field hidden.
            ReportServerConfigurationFieldViewModel = null;

            IEnumerable<ProductVersion> productsWithReportServerConfigurationField =
                ProductActionsHelper.GetProductVersionsWithReportServerConfigurationField(ProductActions);

            IEnumerable<ReportServerConfigurationField> reportServerConfigurationField =
                GetReportServerConfigurationField(productsWithReportServerConfigurationField);

            if (reportServerConfigurationField.Count() != 0)
            {
                try
                {
                    // The platform bitness, X64 or X86, is passed for both bitness arguments.
                    var bitnessMode = PlatformArchitectureHelper.Is64Bit ? BitnessMode.X64 : BitnessMode.X86;
                    ReportServerConfigurationFieldViewModel = new ReportServerConfigurationFieldViewModel(
                        reportServerConfigurationField.Single(), bitnessMode, bitnessMode);
                }
                catch (InvalidOperationException e)
                {
                    // The error is reported under "ReportServerConfigurationError" and the view
                    // model stays null, so the page continues without the field.
                    GetHandledErrorMetricsReporter().ReportAsync(e, "ReportServerConfigurationError");
                }
            }
        }

        private IEnumerable<ReportServerConfigurationField> GetReportServerConfigurationField(IEnumerable<ProductVersion> products)
        {
            foreach (ProductVersion product in products)
            {
                IEnumerable<ReportServerConfigurationField> reportServerConfigurationFieldsOfCurrentProduct =
                    product.InstallFields.Where(f => f is ReportServerConfigurationField).
                        Select(f => f as ReportServerConfigurationField);

                foreach (var sqlServerField in reportServerConfigurationFieldsOfCurrentProduct)
                {
                    yield return sqlServerField;
                }
            }
        }

        private IEnumerable<FeatureViewModel> GetDemosFeatures(ProductPreviewItemViewModel productItem)
        {
            // Demos features are those whose GlobalFeatureId equals the id of the retriever's
            // demos global feature.
            return productItem.AllFeatures.Where(f => f.GlobalFeatureId == globalFeaturesRetriever.DemosGlobalFeature.Id);
        }

        /// <summary>
        /// Initializes the global features by extracting the global feature from the features of the selected products.
        /// </summary>
        private void InitializeGlobalFeatures()
        {
            GlobalFeaturesViewModel = null;

            // Only install, update and modify actions contribute. Products with null AllFeatures
            // are skipped. All of their features are collected, and GlobalFeaturesViewModel
            // receives them together with the retriever.
            FeatureViewModel[] globalFeatures = SelectedProducts
                .Where(p => (p.Action is InstallAction ||
                            p.Action is UpdateAction ||
                            p.Action is ModifyAction) && p.AllFeatures != null
                )
                .SelectMany(x => x.AllFeatures)
                .ToArray();

            // The model is created only when at least one feature was collected, so
            // ShouldShowGlobalFeatures and ShouldShowDesktopShortcutsSection stay false otherwise.
            if (globalFeatures.Count() > 0)
            {
                GlobalFeaturesViewModel = new GlobalFeaturesViewModel(globalFeatures, globalFeaturesRetriever,
                                                               selectDesktopShortcuts);
            }
        }

        /// <summary>
        /// Sets the IsExpanded property for the first product to have features.
        /// </summary>
        private void SetExpandedProduct()
        {
            foreach (ProductPreviewItemViewModel productViewModel in SelectedProducts)
            {
                // Only the first product with a visible feature is expanded. If no product has
                // one, nothing expands.
                if (productViewModel.VisibleFeatures != null &&
                    productViewModel.VisibleFeatures.Count() > 0)
                {
                    productViewModel.IsExpanded = true;
                    break;
                }
            }
        }

        private void OnFeatureSelectionChanged(object sender, EventArgs args)
        {
            // A feature change on any product recalculates the estimate.
            UpdateEstimation();
        }

        private HandledErrorMetricsReporter GetHandledErrorMetricsReporter()
        {
            // The reporter is created on the first handled error and reused after that.
            if (handledErrorMetricsReporter == null)
            {
                handledErrorMetricsReporter = new HandledErrorMetricsReporter();
            }
            return handledErrorMetricsReporter;
        }
    }
}
