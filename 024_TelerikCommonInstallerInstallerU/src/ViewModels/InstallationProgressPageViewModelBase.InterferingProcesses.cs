/*
 * The other half of InstallationProgressPageViewModelBase: before the actions start, applications
 * that the process classifier lists as interfering with the products being installed are looked
 * for. While any runs, the user is asked (on the main dispatcher) to close them and retry, or to
 * cancel; a cancel leaves the actions unstarted, so the page goes on to the summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.InterferingProcesses;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public abstract partial class InstallationProgressPageViewModelBase
    {
        private const string InterferingApplicationsDialogTitle = "Close Running Applications";

        private bool CheckForInterferingProcesses()
        {
            var productCodes = this.productActions.Select(a => a.Product.Code).ToList();
            var detector = new InterferingProcessesDetector();

            IList<string> runningApplications = detector.GetRunningInterferingApplications(productCodes).ToList();
            while (runningApplications.Count > 0)
            {
                var message = this.GetCloseRunningInterferingApplicationsMessage(runningApplications);
                var selectedOption = DialogOption.Cancel;
                this.MainDispatcher.Invoke(new Action(() =>
                    selectedOption = this.DialogService.ShowDialog(InterferingApplicationsDialogTitle, message, new[] { DialogOption.Retry, DialogOption.Cancel })));

                if (selectedOption != DialogOption.Retry)
                {
                    this.OnCancel();
                    return false;
                }

                runningApplications = detector.GetRunningInterferingApplications(productCodes).ToList();
            }

            return true;
        }
    }
}
