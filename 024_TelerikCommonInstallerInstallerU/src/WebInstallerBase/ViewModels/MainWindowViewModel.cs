/*
 * Exposes the navigation controller's current page to the main window. The constructor copies the
 * controller's current UI page, if there is one, and then follows PageChanged to keep CurrentPage
 * in step. SendErrorReportsIfReportsAreAvailable checks the page view model the controller
 * currently holds. When that view model is a failed summary page that asks for reports to be sent,
 * it sends each of its error reports to RuntimeServiceClient.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels
{
    public class MainWindowViewModel : ViewModelBase
    {
        private readonly NavigationControllerBase navigationController;
        private string currentApplicationStep;
        private UserControl currentPage;

        public MainWindowViewModel(NavigationControllerBase navigationController)
        {
            this.navigationController = navigationController;
            if (navigationController.CurrentPage != null)
            {
                this.CurrentPage = navigationController.CurrentPage.UIPage;
            }

            this.navigationController.PageChanged += this.PageChanged;
        }

        public string CurrentApplicationStep
        {
            get
            {
                return this.currentApplicationStep;
            }

            private set
            {
                if (this.currentApplicationStep == value)
                {
                    return;
                }

                this.currentApplicationStep = value;
                this.RaisePropertyChanged(nameof(this.CurrentApplicationStep));
            }
        }

        /// <summary>
        /// The setter compares by reference, so assigning the same UserControl instance again
        /// raises no PropertyChanged.
        /// </summary>
        public UserControl CurrentPage
        {
            get
            {
                return this.currentPage;
            }

            private set
            {
                if (this.currentPage == value)
                {
                    return;
                }

                this.currentPage = value;
                this.RaisePropertyChanged(nameof(this.CurrentPage));
            }
        }

        /// <summary>
        /// If the current view model is not a SummaryPageViewModelBase, the ?. yields null. Null
        /// differs from Failed, so the method returns before the second operand dereferences the
        /// null. Reports are sent only when the state is Failed and ShouldSendErrorReport is true.
        /// </summary>
        public void SendErrorReportsIfReportsAreAvailable()
        {
            var summaryViewModel = this.navigationController.CurrentPageViewModel as SummaryPageViewModelBase;
            if (summaryViewModel?.OverallFinishedState != Application.Helpers.FinishState.Failed || !summaryViewModel.ShouldSendErrorReport)
            {
                return;
            }

            this.SendErrorReports(summaryViewModel.ErrorReports);
        }

        /// <summary>
        /// Virtual so derived windows can react to page changes. The default only swaps the
        /// displayed page for the new page's UIPage.
        /// </summary>
        protected virtual void PageChanged(object sender, PageChangedEventArgs e)
        {
            this.CurrentPage = e.CurrentPage.UIPage;
        }

        /// <summary>
        /// Each report becomes an installation-log payload built from its report text and category,
        /// and is sent under its error type. Any exception ends the loop and is swallowed, so the
        /// reports after it in the list are not sent.
        /// </summary>
        private void SendErrorReports(IList<ProductInstallationErrorInfo> errorReports)
        {
            try
            {
                foreach (ProductInstallationErrorInfo errorInfo in errorReports)
                {
                    IDictionary<string, object> payload = PayloadFactory.GetInstallationLogPayload(errorInfo.GetReport(), errorInfo.ErrorCategory);
                    RuntimeServiceClient.Instance.ReportError(errorInfo.ErrorType, payload);
                }
            }
            catch
            {
            }
        }
    }
}
