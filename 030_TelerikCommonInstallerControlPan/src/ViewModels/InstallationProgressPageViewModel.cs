/*
 * Follows installation on the control panel's progress page and, when the page navigates on after
 * any failed action, opens an error summary dialog. The dialog service is not a constructor
 * argument; Unity supplies it afterwards by calling the injection method. The summary lists
 * each product with how its action finished, matched by product code, beside the error info of
 * every action that recorded one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Banners;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Microsoft.Practices.Unity;

using Telerik.CommonInstaller.ControlPanel.Dialogs.Interfaces;
using Telerik.CommonInstaller.ControlPanel.Dialogs.ViewModels;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Extensions;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Extensions;
using Telerik.CommonInstaller.InstallerUIBase.Properties;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    public class InstallationProgressPageViewModel : InstallationProgressPageViewModelBase
    {
        /// <summary>
        /// Supplies the names, versions, license types and groups for the summary rows; rows are
        /// matched to action summaries by Code.
        /// </summary>
        private readonly IEnumerable<ProductVersion> products;

        private IErrorSummaryDialogService errorSummaryDialogService;

        public InstallationProgressPageViewModel(IList<InstallActionBase> productActions, IEnumerable<ProductVersion> products, 
                                                            InstallationService installationService, BannerIterationInfo bannerInfo, 
                                                            NavigationEventArgsBase nextStep, bool showDownloadProgress)
            : base(productActions, installationService, bannerInfo, nextStep, showDownloadProgress)
        {
            this.PageName = "InstallationProgressPage";

            this.products = products;
        }

        /// <summary>
        /// Unity calls this after construction when it builds the page, so the service is null on
        /// an instance built without the container.
        /// </summary>
        [InjectionMethod]
        public void Initialize(IErrorSummaryDialogService errorSummaryDialogService)
        {
            this.errorSummaryDialogService = errorSummaryDialogService;
        }

        protected override void OnNavigating()
        {
            base.OnNavigating();

            if (this.CheckForFailedActions())
            {

                // Invoke runs the dialog synchronously on the main dispatcher, so OnNavigating
                // returns only after ShowErrorSummary has finished.
                this.MainDispatcher.Invoke(
                    new Action(() =>
                        {
                            this.ShowErrorSummary();
                        })
                ); ;
            }
        }

        private void ShowErrorSummary()
        {
            var productSummaryViewModels = this.CreateProductSummaryViewModels(this.products, this.InstallationSummary);
            var errorInfos = this.GetErrorReports(this.InstallationSummary);
            this.errorSummaryDialogService.ShowErrorSummary(productSummaryViewModels, errorInfos);
        }

        private List<ProductSummaryViewModel> CreateProductSummaryViewModels(IEnumerable<ProductVersion> products, InstallationSummary summary)
        {
            var productViewModels = new List<ProductSummaryViewModel>();

            foreach (var item in products)
            {
                // Takes the first action for the product's code, succeeded or failed, so each
                // product with an action gets a row with how it finished.
                var actionSummaryForProduct = summary.ActionSummaries.Where(a => a.Product.Code == item.Code).FirstOrDefault();

                if (actionSummaryForProduct != null)
                {
                    var productSummaryViewModel = new ProductSummaryViewModel(item.Name, item.Version, item.LicenseType.ToString(), item.Group, actionSummaryForProduct.FinishState);

                    productViewModels.Add(productSummaryViewModel);
                }
            }

            return productViewModels;
        }

        private IList<ProductInstallationErrorInfo> GetErrorReports(InstallationSummary summary)
        {
            // Gathers every action summary that has ErrorInfo, whatever its finish state, in the
            // order of ActionSummaries.
            var errorReports =
                summary.ActionSummaries.Where(a => a.ErrorInfo != null)
                                       .Select(a => a.ErrorInfo)
                                       .ToArray();

            return errorReports;
        }
    }
}
