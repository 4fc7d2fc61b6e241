/*
 * Builds the preview page for the chosen product actions: one ProductPreviewItemViewModel per
 * action, one GlobalFeaturesViewModel over the features of install, update and modify actions, and
 * one SqlServerFieldViewModel over every SqlServerField of the products that carry one. Initialize
 * runs these steps in a fixed order. Product view models must exist before their features are
 * merged, bound or subscribed to, and the SQL field must exist before demo features are bound to
 * it. Navigating forward runs the base check and then validates the SQL field. Navigating back
 * first restores every feature's default selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

using Microsoft.Practices.Unity;

using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.Diagnostics;
using Telerik.CommonInstaller.Application.Exceptions;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Validators;
using Telerik.CommonInstaller.Application.Viewing;
using Telerik.CommonInstaller.InstallerUIBase.Banners;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Entities;
using Telerik.CommonInstaller.Application.Builders.CondititonBuilders;
using Telerik.CommonInstaller.Application.Extensions;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class ProductsPreviewPageViewModel : ProductsPreviewPageViewModelBase
    {
        private IGlobalFeaturesRetriever globalFeaturesRetriever;

        /// <summary>
        /// Kept because the public Initialize overload receives only the next step and still has to
        /// pass the previous step to the base Initialize.
        /// </summary>
        private NavigationEventArgsBase previousStep;

        /// <summary>
        /// Starts true and is handed to each new GlobalFeaturesViewModel. Before a rebuild it is
        /// refreshed from the current desktop shortcuts feature, so calling Initialize again keeps
        /// the user's choice.
        /// </summary>
        private bool selectDesktopShortcuts;

        private IList<ProductPreviewItemViewModel> selectedProducts;

        /// <summary>
        /// Gets or sets the SQL Server field view model.
        /// </summary>
        public SqlServerFieldViewModel SqlServerFieldViewModel { get; private set; }

        public GlobalFeaturesViewModel GlobalFeaturesViewModel { get; private set; }

        /// <summary>
        /// Gets or sets the selected products.
        /// </summary>
        public IList<ProductPreviewItemViewModel> SelectedProducts
        {
            get
            {
                return this.selectedProducts;
            }

            set
            {
                this.selectedProducts = value;
                this.RaisePropertyChanged("SelectedProducts");
            }
        }

        public bool ShouldShowSqlServerField
        {
            get
            {
                return this.SqlServerFieldViewModel != null;
            }
        }

        public bool ShouldShowGlobalFeatures
        {
            get
            {
                // Needs at least two products with features. For example, one product with
                // features and two without gives a count of 1, so the section stays hidden even
                // though GlobalFeaturesViewModel exists.
                return this.GlobalFeaturesViewModel != null && this.SelectedProducts.Count(p => p.HasFeatures) > 1;
            }
        }

        public bool ShouldShowDesktopShortcutsSection
        {
            get
            {
                // The desktop shortcuts section can show even when ShouldShowGlobalFeatures is
                // false, because this check does not count products.
                return this.GlobalFeaturesViewModel != null && this.GlobalFeaturesViewModel.DesktopShortcutsFeatureVisible;
            }
        }

        public bool ShouldShowExpressSettingsWarning
        {
            get
            {
                // True as soon as any one selected product enforces express settings.
                return this.SelectedProducts.Count(p => p.ExpressSettingsEnforced) > 0;
            }
        }

        public ProductsPreviewPageViewModel(IList<InstallActionBase> productActions, NavigationEventArgsBase previousStep,
                                                      NavigationEventArgsBase nextStep, IDictionary<string, string> additionalInfo)
            : base(productActions, previousStep, nextStep, additionalInfo)
        {
            this.previousStep = previousStep;

            // On the first build no GlobalFeaturesViewModel exists, so this default is what
            // preselects desktop shortcuts.
            this.selectDesktopShortcuts = true;

            this.Initialize(productActions, nextStep);
        }

        /// <summary>
        /// Can run again after construction. Every step rebuilds its view models from
        /// productActions and this.ProductActions rather than patching the old ones.
        /// </summary>
        public void Initialize(IList<InstallActionBase> productActions, NavigationEventArgsBase nextStep)
        {
            this.PageName = "ProductsPreviewPage";

            this.Initialize(productActions, this.previousStep, nextStep);

            // Must run while the old GlobalFeaturesViewModel still exists, before
            // InitializeGlobalFeatures sets it to null, so that the old desktop shortcut choice is
            // captured.
            this.UpdateSelectDesktopShortcuts();

            // The same retriever goes to every product view model and to GlobalFeaturesViewModel,
            // and GetDemosFeatures matches against its DemosGlobalFeature Id.
            this.globalFeaturesRetriever = new GlobalFeaturesRetriever();

            this.SelectedProducts = this.GetProductViewModels();

            this.InitializeGlobalFeatures();

            // Must come before the demos binding, which writes IsSqlServerConfigurationRequired on
            // this view model.
            this.InitializeSqlServerFieldViewModel();

            this.SetExpandedProduct();

            this.InitializeDemosToSqlFieldBinding(productActions);

            // Subscriptions go only to the product view models just created, so UpdateEstimation
            // follows the current set.
            this.SubscribeForProductFeatureChange();
        }

        /// <summary>
        /// Blocks navigation when the base check fails. It also blocks when the SQL field has
        /// errors that may not be ignored. When the errors may be ignored, the user chooses: Cancel
        /// stays on the page, and OkInRed or any other answer continues.
        /// </summary>
        protected override bool CheckShouldNavigateToNextPage()
        {
            var shouldNavigate = base.CheckShouldNavigateToNextPage();

            if (!shouldNavigate)
            {
                return false;
            }

            if (this.SqlServerFieldViewModel != null)
            {
                this.SqlServerFieldViewModel.Validate();

                if (this.SqlServerFieldViewModel.ContainsErrors)
                {
                    if (this.SqlServerFieldViewModel.IgnoreValidationError)
                    {
                        var result = this.ShowSqlErrorDialog(this.SqlServerFieldViewModel.Error, new List<DialogOption> { DialogOption.Cancel, DialogOption.OkInRed });

                        if (result == DialogOption.Cancel)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        this.ShowSqlErrorDialog(this.SqlServerFieldViewModel.Error);

                        return false;
                    }
                }
            }

            return true;
        }

        protected override void UpdateFields()
        {
            base.UpdateFields();

            if (this.SqlServerFieldViewModel != null)
            {
                // Pushes the SQL server input to its field after the base fields are updated, and
                // only when the page has such a field.
                this.SqlServerFieldViewModel.UpdateField();
            }
        }

        protected override void NavigateBack(object param)
        {
            // Runs before base.NavigateBack so the features are back at their defaults before the
            // previous page shows.
            this.ResetFeatureSelection();

            base.NavigateBack(param);
        }

        /// <summary>
        /// Keeps the current flag when no desktop shortcuts feature exists yet, so the first call
        /// leaves it true.
        /// </summary>
        private bool UpdateSelectDesktopShortcuts()
        {
            if (this.GlobalFeaturesViewModel != null && this.GlobalFeaturesViewModel.DesktopShortcutsFeatureViewModel != null)
            {
                this.selectDesktopShortcuts = this.GlobalFeaturesViewModel.DesktopShortcutsFeatureViewModel.IsSelected;
            }

            return this.selectDesktopShortcuts;
        }

        private void ResetFeatureSelection()
        {
            foreach (var feature in this.SelectedProducts.SelectMany(p => p.AllFeatures))
            {
                feature.ResetDefaultSelection();
            }
        }

        private void SubscribeForProductFeatureChange()
        {
            foreach (var product in this.SelectedProducts)
            {
                product.FeatureSelectionChanged += this.OnFeatureSelectionChanged;
            }
        }

        private IList<ProductPreviewItemViewModel> GetProductViewModels()
        {
            var products = new List<ProductPreviewItemViewModel>();

            foreach (var productAction in this.ProductActions)
            {
                // One view model per action, in the order of ProductActions, so SelectedProducts
                // follows the same order.
                var productVm = new ProductPreviewItemViewModel(productAction, this.globalFeaturesRetriever);
                products.Add(productVm);
            }

            return products;
        }

        private void InitializeDemosToSqlFieldBinding(IList<InstallActionBase> productActions)
        {
            var productVersionsWithSqlServer = ProductActionsHelper.GetProductVersionsWithSqlServerField(productActions);

            foreach (var product in productVersionsWithSqlServer)
            {
                // Matches by Product; a product version with a SQL field but no preview item is
                // skipped.
                var productViewModel = this.SelectedProducts.FirstOrDefault(vm => vm.Product == product);

                if (productViewModel != null)
                {
                    var demosFeatures = GetDemosFeatures(productViewModel);
                    this.InitializeDemosToSqlFieldBinding(demosFeatures);
                }
            }
        }

        private void InitializeDemosToSqlFieldBinding(IEnumerable<FeatureViewModel> demosFeatures)
        {
            foreach (var demosFeature in demosFeatures)
            {
                // Each demos feature sets the flag in turn, so the last one's state wins at setup.
                // For example, with the first selected and the second not, configuration starts as
                // not required. Afterwards the feature that changed most recently decides.
                this.SqlServerFieldViewModel.IsSqlServerConfigurationRequired = demosFeature.IsSelected;

                demosFeature.SelectionChanged += (o, p) =>
                {
                    this.SqlServerFieldViewModel.IsSqlServerConfigurationRequired = demosFeature.IsSelected;
                };
            }
        }

        private void InitializeSqlServerFieldViewModel()
        {
            // Cleared first so that a rebuild with no SQL fields leaves it null and hides the
            // field.
            SqlServerFieldViewModel = null;

            var productVersionsWithSqlServer = ProductActionsHelper.GetProductVersionsWithSqlServerField(this.ProductActions);

            var sqlServerFields = this.GetSqlServerField(productVersionsWithSqlServer);

            if (sqlServerFields.Count() != 0)
            {
                // One view model covers the SQL server fields of all products together.
                this.SqlServerFieldViewModel = new SqlServerFieldViewModel(sqlServerFields);
            }
        }

        private IEnumerable<SqlServerField> GetSqlServerField(IEnumerable<ProductVersion> products)
        {
            foreach (var product in products)
            {
                // Keeps only SqlServerField instances; because of the Where filter, the "as" cast
                // never yields null.
                var sqlServerFields = product.InstallFields.Where(f => f is SqlServerField).Select(f => f as SqlServerField);

                foreach (var field in sqlServerFields)
                {
                    yield return field;
                }
            }
        }

        private IEnumerable<FeatureViewModel> GetDemosFeatures(ProductPreviewItemViewModel productItem)
        {
            // A feature counts as a demos feature when its GlobalFeatureId equals the Id of the
            // retriever's demos global feature.
            var demosFeatures = productItem.AllFeatures.Where(f => f.GlobalFeatureId == this.globalFeaturesRetriever.DemosGlobalFeature.Id);

            return demosFeatures;
        }

        private void InitializeGlobalFeatures()
        {
            this.GlobalFeaturesViewModel = null;

            // Products whose action is not an install, update or modify action, or whose
            // AllFeatures is null, add no features.
            var features =
                from p in this.SelectedProducts
                where
                    (p.Action is InstallAction
                    || p.Action is UpdateAction
                    || p.Action is ModifyAction)
                    && p.AllFeatures != null
                select p.AllFeatures;

            // Flattens the per-product lists; products with 3 and 2 features give an array of 5.
            var allFeatures = features.SelectMany(x => x).ToArray();

            // With no features the view model stays null, which hides both the global features
            // section and the desktop shortcuts section.
            if (allFeatures.Count() > 0)
            {
                this.GlobalFeaturesViewModel = new GlobalFeaturesViewModel(allFeatures, this.globalFeaturesRetriever, this.selectDesktopShortcuts);
            }
        }

        private void SetExpandedProduct()
        {
            foreach (var product in this.SelectedProducts)
            {
                // Only the first product with visible features is expanded; the loop stops there
                // and leaves the others untouched.
                if (product.VisibleFeatures != null && product.VisibleFeatures.Count() > 0)
                {
                    product.IsExpanded = true;

                    return;
                }
            }
        }

        private void OnFeatureSelectionChanged(object sender, EventArgs args)
        {
            // Any feature toggle in any product recomputes the estimate.
            this.UpdateEstimation();
        }
    }
}
