/*
 * Extends the installation progress page so that, when it navigates on after failed actions, an
 * error summary dialog is shown. The constructor keeps the product versions. The dialog service
 * arrives afterwards through Unity method injection. OnNavigating runs the base logic and then
 * asks CheckForFailedActions. If any action failed, it runs ShowErrorSummary through
 * MainDispatcher. ShowErrorSummary pairs products with their action summaries and gathers the
 * error infos from InstallationSummary. It then hands both lists to the dialog service.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.ControlPanel.Dialogs.Interfaces;
using Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels;
using Telerik.CommonInstaller.InstallerUIBase.Banners;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.Pages;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using ProductSummaryViewModel = Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels.ProductSummaryViewModel;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
	public class InstallationProgressPageViewModel : InstallationProgressPageViewModelBase
    {
        private readonly IEnumerable<ProductVersion> products;

        public InstallationProgressPageViewModel(IList<InstallActionBase> productActions,
                                                 IEnumerable<ProductVersion> products,
                                                 InstallationService installationService,
                                                 BannerIterationInfo bannerInfo,
                                                 NavigationEventArgsBase nextStep, 
                                                 bool showDownloadProgress)
            : base(productActions, installationService, bannerInfo, nextStep, showDownloadProgress)
        {
            PageName = "InstallationProgressPage";

            this.products = products;
        }

        private IErrorSummaryDialogService errorSummaryDialogService;

        /// <summary>
        /// Unity calls this after construction when it builds the object. Until then
        /// errorSummaryDialogService is null.
        /// </summary>
        [InjectionMethod]
        public void Initialize(IErrorSummaryDialogService errorSummaryDialogService)
        {
            this.errorSummaryDialogService = errorSummaryDialogService;
        }

        protected override void OnNavigating()
        {
            base.OnNavigating();
            if(CheckForFailedActions())
            {
                // The dialog is created through MainDispatcher, the dispatcher used for UI work,
                // rather than directly on whatever thread runs OnNavigating.
                MainDispatcher.Invoke(ShowErrorSummary);
            }
        }

        private void ShowErrorSummary()
        {
            // Both lists are built from the same InstallationSummary, so the rows and the error
            // reports describe the same run.
            var productSummaryViewModels = CreateProductSummaryViewModels(products, InstallationSummary);
            var errorReports = GetErrorReports(InstallationSummary);
            errorSummaryDialogService.ShowErrorSummary(productSummaryViewModels, errorReports);
        }

        private List<ProductSummaryViewModel> CreateProductSummaryViewModels(IEnumerable<ProductVersion> products, InstallationSummary summary)
        {
            var productSummaryViewModels = new List<ProductSummaryViewModel>();

            foreach (var item in products)
            {
                // Each product with an action gets a row with how its action finished; with several
                // matches, the first one is used.
                var actionSummary = summary.ActionSummaries.Where(a => a.Product.Code == item.Code).FirstOrDefault();

                // Products are matched to summaries by Code, not by reference. A product with no
                // matching summary gets no row, so the result can be shorter than products. For
                // example, three products with actions for two of them yield two rows.
                if (actionSummary != null)
                {
                    var productSummaryViewModel = new ProductSummaryViewModel(item.Name, item.Version,
                        item.LicenseType.ToString(), item.Group, actionSummary.FinishState);
                    productSummaryViewModels.Add(productSummaryViewModel);
                }
            }

            return productSummaryViewModels;
        }

        private IList<ProductInstallationErrorInfo> GetErrorReports(InstallationSummary summary)
        {
            // Only summaries that carry an ErrorInfo contribute. For example, four summaries with
            // one failure produce a one-element array. If no action has an error, the array is
            // empty.
            return summary.ActionSummaries.Where(a => a.ErrorInfo != null).Select(a => a.ErrorInfo).ToArray();
        }
    }
}
