/*
 * Preview page model for the install wizard's product review step. The constructor builds the
 * shared global-features view, expands the first product that has features, and builds a SQL
 * Server field when a product carries one. Two-way handlers keep that field's "continue without
 * demos" flag and the product's Demos feature in step. After construction, Unity calls Initialize
 * with the estimation services and computes the first estimate. Every later feature selection
 * change on a selected product runs the estimate again. Before the wizard moves on, the SQL Server
 * field must pass validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.Estimation;
using Telerik.CommonInstaller.Application.Estimation.DiskCost;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public abstract class DevToolsInstallersProductsPreviewPageViewModel : ProductsPreviewPageViewModelBase
    {
        private readonly DelegateCommand showEstimationDetailsCommand;

        /// <summary>
        /// Unity calls this injection method after the constructor, so the estimation services are
        /// set here and are not yet set while the constructor runs.
        /// </summary>
        [InjectionMethod]
        public void Initialize(IEstimationDetailsDialogService estimationDetailsService, IPackageEstimationRetriever packageEstimationRetriever, IActionDiskSpaceEstimationHelper diskSpaceEstimationHelper)
        {
            EstimationDetailsService = estimationDetailsService;
            PackageEstimationRetriever = packageEstimationRetriever;
            DiskSpaceEstimationHelper = diskSpaceEstimationHelper;

            // Computes the first estimate only now, after the services it relies on have been
            // assigned.
            UpdateEstimation();
        }

        public System.Windows.Input.ICommand ShowEstimationDetailsCommand
        {
            get
            {
                return this.showEstimationDetailsCommand;
            }
        }

        public SqlServerFieldViewModel SqlServerFieldViewModel { get; private set; }

        public GlobalFeaturesViewModel GlobalFeaturesViewModel { get; private set; }

        public bool ShouldShowSqlServerField
        {
            get
            {
                return SqlServerFieldViewModel != null;
            }
        }

        /// <summary>
        /// Shows the shared feature panel only when more than one selected product has features:
        /// with three products of which two have features it is true, with just one it is false.
        /// </summary>
        public bool ShouldShowGlobalFeatures
        {
            get
            {
                if (this.GlobalFeaturesViewModel != null)
                {
                    return SelectedProducts.Count(p => p.HasFeatures) > 1;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// True when any selected product forces express settings.
        /// </summary>
        public bool ShouldShowExpressSettingsWarning
        {
            get
            {
                return SelectedProducts.Count(p => p.ExpressSettingsEnforced) > 0;
            }
        }

        protected IEstimationDetailsDialogService EstimationDetailsService { get; set; }
        
        /// <summary>
        /// Virtual so a subclass can supply the instance list; the base asks
        /// SqlServerInstanceLister for local instances, passing true.
        /// </summary>
        protected virtual IList<string> GetLocalSqlServerInstances()
        {
            return SqlServerInstanceLister.GetLocalInstances(true);
        }

        public DevToolsInstallersProductsPreviewPageViewModel(IList<InstallActionBase> productActions, NavigationEventArgsBase previousStep, NavigationEventArgsBase nextStep)
            : base(productActions, previousStep, nextStep)
        {
            this.showEstimationDetailsCommand = new DelegateCommand(ShowEstimationDetails);

            // Global features are built from SelectedProducts, which the base constructor has
            // filled. SetExpandedProduct, InitializeReportingField and
            // SubscribeForProductFeatureChange read the same list.
            InitializeGlobalFeatures();
            SetExpandedProduct();
            InitializeReportingField(productActions);
            SubscribeForProductFeatureChange();
        }

        /// <summary>
        /// Base checks run first; the SQL Server field is checked only if they pass.
        /// </summary>
        protected override bool CheckShouldNavigateToNextPage()
        {
            if (base.CheckShouldNavigateToNextPage() == false)
            {
                return false;
            }

            if (this.SqlServerFieldViewModel != null)
            {
                this.SqlServerFieldViewModel.Validate();
                if (this.SqlServerFieldViewModel.ContainsErrors)
                {
                    // Invoke runs the dialog on the main dispatcher and waits for it, so the
                    // dialog is shown on the UI thread even when this check runs on another
                    // thread.
                    var mainDispatcher = MainDispatcher;
                    mainDispatcher.Invoke(() => DialogService.ShowDialog("Sql Server Validation Failed", this.SqlServerFieldViewModel.Error));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Pushes the SQL Server field's current value along with the fields the base updates.
        /// </summary>
        protected override void UpdateFields()
        {
            base.UpdateFields();
            if (this.SqlServerFieldViewModel != null)
            {
                this.SqlServerFieldViewModel.UpdateField();
            }
        }

        /// <summary>
        /// Each selected product's feature change re-runs the estimate through
        /// HandleFeatureSelectionChanged.
        /// </summary>
        private void SubscribeForProductFeatureChange()
        {
            foreach (var item in this.SelectedProducts)
            {
                item.FeatureSelectionChanged += HandleFeatureSelectionChanged;
            }
        }

        /// <summary>
        /// Builds the SQL Server field from the first product that has one. First requires that
        /// this product is wrapped by a selected item and carries a SqlServerField.
        /// </summary>
        private void InitializeReportingField(IList<InstallActionBase> productActions)
        {
            var reportingProduct = ProductActionsHelper.GetFirstOrDefaultProductVersionWithSqlServerField(productActions);
            if (reportingProduct != null)
            {
                var reportingProductViewModel = this.SelectedProducts.First(sp => sp.Product == reportingProduct);
                var demosFeatureViewModel = reportingProductViewModel.Features.Where(f => f.GlobalFeatureId == "Demos").FirstOrDefault();
                var sqlServerField = reportingProduct.Fields.Where(f => f is SqlServerField).First() as SqlServerField;
                this.SqlServerFieldViewModel = new SqlServerFieldViewModel(sqlServerField, GetLocalSqlServerInstances());
                if (demosFeatureViewModel != null)
                {
                    // The initial state mirrors the Demos feature: when Demos is not selected, the
                    // field continues without demos.
                    this.SqlServerFieldViewModel.ContinueWithoutDemos = !demosFeatureViewModel.IsSelected;

                    // These locals are shared only by the two handlers below. The flag stops each
                    // handler from answering the change the other one just made.
                    var updateInProgress = false;
                    var synchObject = new object();
                    // Example: the user clears Demos. The flag is set, and ContinueWithoutDemos
                    // becomes true, which raises the field's PropertyChanged on the same thread.
                    // The lock is re-entrant on that thread, so it does not block; the flag is
                    // what makes the second handler ignore the change and avoid setting Demos
                    // back.
                    demosFeatureViewModel.PropertyChanged += (o, p) =>
                    {
                        lock (synchObject)
                        {
                            if (p.PropertyName == "IsSelected" && !updateInProgress)
                            {
                                updateInProgress = true;

                                this.SqlServerFieldViewModel.ContinueWithoutDemos = !demosFeatureViewModel.IsSelected;

                                updateInProgress = false;
                            }
                        }
                    };

                    // Mirror of the handler above: a change to ContinueWithoutDemos on the field
                    // sets the Demos selection to the opposite value.
                    this.SqlServerFieldViewModel.PropertyChanged += (o, p) =>
                    {
                        lock (synchObject)
                        {
                            if (p.PropertyName == "ContinueWithoutDemos" && !updateInProgress)
                            {
                                updateInProgress = true;

                                demosFeatureViewModel.IsSelected = !this.SqlServerFieldViewModel.ContinueWithoutDemos;

                                updateInProgress = false;
                            }
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Hands the current EstimationDetailsViewModel to the dialog service. The command
        /// parameter is not used.
        /// </summary>
        private void ShowEstimationDetails(object param)
        {
            this.EstimationDetailsService.ShowEstimationDetailsDialog(this.EstimationDetailsViewModel);
        }

        /// <summary>
        /// Collects features only from install, update and modify actions. When none of them have
        /// features, GlobalFeaturesViewModel stays null and the global panel stays hidden.
        /// </summary>
        private void InitializeGlobalFeatures()
        {
            var features = SelectedProducts.Where(p => (p.Action is InstallAction ||
                                                        p.Action is UpdateAction ||
                                                        p.Action is ModifyAction) &&
                                                        p.Features != null)
                                       .SelectMany(x => x.Features)
                                       .ToArray();

            if (features.Count() > 0)
            {
                this.GlobalFeaturesViewModel = new GlobalFeaturesViewModel(features);
            }
        }

        /// <summary>
        /// Only the first product that has at least one feature is expanded; the others keep their
        /// current state.
        /// </summary>
        private void SetExpandedProduct()
        {
            foreach (var product in SelectedProducts)
            {
                if (product.Features != null && product.Features.Count() > 0)
                {
                    product.IsExpanded = true;
                    return;
                }
            }
        }

        private void HandleFeatureSelectionChanged(object sender, EventArgs args)
        {
            UpdateEstimation();
        }
    }
}
