/*
 * Web installer preview page that adds download-time figures to the shared estimates. It keeps the
 * label for the next step, and it uses a DownloadSpeedChecker whose result is applied either when
 * the check reports ready or on every later estimate.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public class ProductsPreviewPageViewModel : DevToolsInstallersProductsPreviewPageViewModel
    {
        private DownloadSpeedChecker downloadSpeedChecker;

        public ProductsPreviewPageViewModel(IList<InstallActionBase> productActions, NavigationEventArgsBase previousStep, NavigationEventArgsBase nextStep, string nextStepLabel)
            : base(productActions, previousStep, nextStep)
        {
            this.NextStepLabel = nextStepLabel;
        }

        public string NextStepLabel { get; private set; }

        /// <summary>
        /// Unity injects the checker. The handler updates download times with each speed the
        /// checker reports.
        /// </summary>
        [InjectionMethod]
        public void Initialize(DownloadSpeedChecker downloadSpeedChecker)
        {
            this.downloadSpeedChecker = downloadSpeedChecker;
            this.downloadSpeedChecker.DownloadSpeedCheckReady += (s, a) => this.EstimationDetailsViewModel.UpdateDownloadTimeEstimates(a.DownloadSpeed);
        }

        protected override void UpdateEstimation()
        {
            base.UpdateEstimation();

            // Feature changes rebuild the base estimate, so a speed that is already known is
            // applied again here to keep download times on the new estimate.
            if (downloadSpeedChecker != null && downloadSpeedChecker.DownloadSpeedCheckFinished)
            {
                this.EstimationDetailsViewModel.UpdateDownloadTimeEstimates(downloadSpeedChecker.AverageDownloadSpeed);
            }
        }

        /// <summary>
        /// Shows information about previous versions only when an install action targets a product
        /// that can be installed side by side with other versions.
        /// </summary>
        protected override bool GetShouldShowPreviousVersionsInformation()
        {
            return ProductActions.Where(x => x is InstallAction).Any(pa => pa.Product.CanInstallParallelVersions);
        }
    }
}
