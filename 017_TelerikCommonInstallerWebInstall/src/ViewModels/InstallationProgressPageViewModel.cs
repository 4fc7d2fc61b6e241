/*
 * Progress page view model that fixes its page name and number. On cancel it runs the base cancel
 * first, then logs the cancellation with that name and number to the runtime service.
 */
namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    using System.Collections.Generic;
    using DataAccess;
    using InstallerUIBase.Banners;
    using InstallerUIBase.ViewModels;
    using InstallerUIBase.Navigation;
    using Application.Actions;
    using Application.Services;

    public class InstallationProgressPageViewModel : InstallationProgressPageViewModelBase
    {
        private readonly RuntimeServiceClient trackingService;

        public InstallationProgressPageViewModel(
            IList<InstallActionBase> productActions,
            InstallationService installationService,
            BannerIterationInfo bannerInfo,
            NavigationEventArgsBase nextStep,
            bool showDownloadProgress)
            : base(productActions, installationService, bannerInfo, nextStep, showDownloadProgress)
        {
            this.PageName = "InstallationProgressPage";
            // Sent together with the page name in the cancellation log entry.
            this.PageNumber = 4;
            this.trackingService = RuntimeServiceClient.Instance;
        }

        protected override void OnCancel()
        {
            base.OnCancel();
            // The logging call is not awaited, so cancelling does not wait for tracking to finish.
            this.trackingService.LogUserCancelationAsync(this.PageName, this.PageNumber);
        }
    }
}
