using System.Collections.Generic;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.InstallerUIBase.Banners;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    /// <summary>
    /// Install progress page; a cancel is also reported to the tracking service with this page's
    /// name and number.
    /// </summary>
    public class InstallationProgressPageViewModel : InstallationProgressPageViewModelBase
    {
        private readonly RuntimeServiceClient trackingService;

        public InstallationProgressPageViewModel(IList<InstallActionBase> productActions,
            InstallationService installationService, BannerIterationInfo bannerInfo, NavigationEventArgsBase nextStep, bool showDownloadProgress)
                : base(productActions, installationService, bannerInfo, nextStep, showDownloadProgress)
        {
            PageName = "InstallationProgressPage";
            PageNumber = 4;

            trackingService = RuntimeServiceClient.Instance;
        }

        protected override void OnCancel()
        {
            base.OnCancel();
            // Runs after the base cancel handling; the result of the async call is not awaited
            // here.
            trackingService.LogUserCancelationAsync(PageName, PageNumber);
        }
    }
}
