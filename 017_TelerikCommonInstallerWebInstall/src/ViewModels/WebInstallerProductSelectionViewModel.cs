/*
 * Drives the first page of the web installer's product selection and adds an optional control
 * panel utility to the shared selection page. When a control panel install action is supplied, a
 * view model for it goes into the utility list and follows the main selection: each change of
 * selected products re-checks its state, and each check or uncheck of it refreshes estimates.
 * Pending actions are the non-blocked selected actions, plus the control panel action when it is
 * checked.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Estimation;
using Telerik.CommonInstaller.Application.Estimation.DiskCost;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels;
using Telerik.CommonInstaller.WebInstaller.Controls.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public class WebInstallerProductSelectionViewModel : ProductsSelectionPageViewModel, IProductCodeService
    {
        /// <summary>
        /// May be null; then no control panel view model or utility entry is created, and
        /// GetPendingProductActions never adds it.
        /// </summary>
        private readonly InstallActionBase controlPanelInstallAction;
        private bool shouldShowNextButtonHint;

        public string SingleSelectionProductCode
        {
            get
            {
                // A code is returned only when exactly one product is checked; with none checked,
                // or with A and B both checked, the result is null.
                IEnumerable<ProductViewModel> selectedProducts = ProductsSelector.Products
                    .Where(p => p.IsChecked);

                if (selectedProducts.Count() == 1)
                {
                    return selectedProducts.ElementAt(0).Product.Code;
                }

                return null;
            }
        }

        /// <summary>
        /// The Unity container uses this constructor, which asks UtilityProductService for the
        /// control panel action; the other constructor takes the action, or null, directly.
        /// </summary>
        [InjectionConstructor]
        public WebInstallerProductSelectionViewModel(
            ProductCollection productCollection,
            IInstallerDialogService dialogService,
            IPackageEstimationRetriever packageEstimationRetriever,
            IActionDiskSpaceEstimationHelper diskSpaceEstimationHelper,
            IEstimationDetailsDialogService estimationDetailsService, IBlockingIssuesInfoDialogService blockingIssuesInfoDialogService)
            : this(productCollection, dialogService, packageEstimationRetriever, diskSpaceEstimationHelper, estimationDetailsService, blockingIssuesInfoDialogService, UtilityProductService.GetControlPanelInstallAction())
        {
        }

        public WebInstallerProductSelectionViewModel(
            ProductCollection productCollection,
            IInstallerDialogService dialogService,
            IPackageEstimationRetriever packageEstimationRetriever,
            IActionDiskSpaceEstimationHelper diskSpaceEstimationHelper,
            IEstimationDetailsDialogService estimationDetailsService,
            IBlockingIssuesInfoDialogService blockingIssuesInfoDialogService,
            InstallActionBase controlPanelInstallAction)
            : base(productCollection, dialogService, packageEstimationRetriever, diskSpaceEstimationHelper, estimationDetailsService, blockingIssuesInfoDialogService)
        {
            PageName = "ProductsSelectionPage";
            PageNumber = 1;
            this.controlPanelInstallAction = controlPanelInstallAction;

            // Must be assigned before InitializeControlPanelViewModel, which adds to this list and
            // also reads ProductsSelector.
            UtilityProducts = new List<ProductViewModel>();
            InitializeControlPanelViewModel();
        }

        public IList<ProductViewModel> UtilityProducts { get; private set; }

        public bool ShouldShowUtilitiesCategory
        {
            // True only when a control panel action was supplied, since that view model is the
            // only entry ever added.
            get { return UtilityProducts.Any(); }
        }

        public ControlPanelProductViewModel ControlPanelViewModel { get; private set; }

        public override IList<InstallActionBase> GetPendingProductActions()
        {
            List<InstallActionBase> actions = ProductsSelector.GetNotBlockedSelectedProductActions().ToList();
            // The null check covers the case where no control panel action was supplied.
            if (ControlPanelViewModel != null && ControlPanelViewModel.IsChecked)
            {
                actions.Add(controlPanelInstallAction);
            }

            return actions;
        }

        protected override void PreviewSelection(object param)
        {
            // When the page may not move forward yet, the click shows the next-button hint and
            // raises a change for TooltipHintVisible instead of proceeding.
            if (CheckShouldNavigateToNextPage())
            {
                base.PreviewSelection(param);
            }
            else
            {
                ShowNextButtonHintAsync();
                RaisePropertyChanged(nameof(TooltipHintVisible));
            }
        }

        protected override void UpdateNavigateNextCommandCanExecute()
        {
            // This only hides the hint once navigation is allowed and never shows it; the base
            // implementation is not called.
            if (CheckShouldNavigateToNextPage())
            {
                TooltipHintVisible = false;
            }
        }

        protected override CollectionViewModel GetProductSelectorViewModel(ProductCollection productCollection)
        {
            return new WebInstallerCollectionViewModel(productCollection, BlockingIssuesInfoDialogService);
        }

        protected override NavigationAction GetNextNavigationAction()
        {
            return NavigationAction.Customization;
        }

        private void InitializeControlPanelViewModel()
        {
            if (controlPanelInstallAction != null)
            {
                ControlPanelViewModel = new ControlPanelProductViewModel(controlPanelInstallAction.Product);

                UtilityProducts.Add(ControlPanelViewModel);

                // Both run once at startup, so the state and estimates match the current selection
                // before any event fires.
                UpdateControlPanelViewModel();
                UpdateEstimates();

                // These lambda handlers are never removed.
                ProductsSelector.SelectedProductsChanged += (s, e) =>
                {
                    UpdateControlPanelViewModel();
                };

                ControlPanelViewModel.IsCheckedChanged += (s, e) =>
                {
                    UpdateEstimates();
                };
            }
        }

        private void UpdateControlPanelViewModel()
        {
            bool anyProductSelected = ProductsSelector.GetNotBlockedSelectedProducts().Any();
            bool isControlPanelReadOnly = ControlPanelViewModel.IsReadOnly;

            // UpdateState is called only when the read-only flag and the selection disagree in one
            // of two ways: read-only while some non-blocked product is selected, or editable while
            // none is; the other two combinations make no call.
            if ((isControlPanelReadOnly && anyProductSelected)
                || (!isControlPanelReadOnly && !anyProductSelected))
            {
                ControlPanelViewModel.UpdateState(anyProductSelected);
            }
        }
    }
}
