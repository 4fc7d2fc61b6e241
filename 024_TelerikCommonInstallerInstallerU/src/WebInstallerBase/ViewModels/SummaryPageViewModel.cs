/*
 * Builds the state of the summary page shown after an installation run, using an
 * InstallationSummary. The constructor gathers the error info of failed actions as troubleshooting
 * guides, wires a command that shows them through a dialog service, and picks which of three title
 * or text blocks is visible. Unity supplies the dialog service through the injection method after
 * construction, so the command depends on that call having happened.
 */
namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Microsoft.Practices.Unity;
    using Telerik.CommonInstaller.Application.Actions;
    using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
    using Telerik.CommonInstaller.Application.Helpers;
    using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
    using Telerik.CommonInstaller.InstallerUIBase.Helpers;
    using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

    public class SummaryPageViewModel : SummaryPageViewModelBase
    {
        private ITroubleshootingDialogService troubleshootingDialogService;
        /// <summary>
        /// Holds the error info of each failed action, handed unchanged to the troubleshooting
        /// dialog. It is empty when nothing failed.
        /// </summary>
        private readonly IList<IErrorTroubleshootingGuide> troubleshootingGuides;
        
        public SummaryPageViewModel()
        {
        }

        public SummaryPageViewModel(InstallationSummary summary)
            : base(summary)
        {
            // C# runs base(summary) before this body, so the IsSendErrorCheckBoxVisible value read
            // by the visibility initializers below already reflects the base constructor.
            this.troubleshootingGuides = this.GetTroubleshootingGuides(summary);
            var openTroubleshootingCommand = new DelegateCommand(this.OpenTroubleshootingDialog);
            // With no failed actions the command is disabled. For example, a summary of two
            // succeeded actions yields zero guides and CanExecute is false.
            if (this.troubleshootingGuides.Count == 0)
            {
                openTroubleshootingCommand.CanExecute = false;
            }
            this.OpenTroubleshootingDialogCommand = openTroubleshootingCommand;

            this.InitializeThankYouForInstallingTitleVisibility(summary);
            this.InitializeCanceledInstallationTitleVisibility(summary);
            this.InitializeFailedInstallationTextVisibility(summary);
        }

        public ICommand OpenTroubleshootingDialogCommand { get; private set; }

        public Visibility ThankYouForInstallingTitleVisibility { get; private set; }

        public Visibility CanceledInstallationTitleVisibility { get; private set; }

        public Visibility FailedInstallationTextVisibility { get; private set; }

        /// <summary>
        /// Unity calls this after construction when it resolves the view model. Until then the
        /// service field is null.
        /// </summary>
        [InjectionMethod]
        public void InitializeTroubleshootingDialogService(ITroubleshootingDialogService troubleshootingDialogService)
        {
            this.troubleshootingDialogService = troubleshootingDialogService;
        }

        private void OpenTroubleshootingDialog(object obj)
        {
            this.troubleshootingDialogService.ShowTroubleshootingDialog(this.troubleshootingGuides);
        }

        private IList<IErrorTroubleshootingGuide> GetTroubleshootingGuides(InstallationSummary summary)
        {
            // ToArray snapshots the guides, so later changes to ActionSummaries don't alter them.
            // For example, three actions with one Failed give a one-element array.
            return summary.ActionSummaries.Where(a => a.FinishState == FinishState.Failed).Select(a => a.ErrorInfo).ToArray();
        }

        /// <summary>
        /// Together with the two initializers below, this leaves exactly one of the three blocks
        /// visible. Any cancelled action shows only the cancelled title. Otherwise,
        /// IsSendErrorCheckBoxVisible shows the failed text when true and the thank-you title when
        /// false.
        /// </summary>
        private void InitializeThankYouForInstallingTitleVisibility(InstallationSummary summary)
        {
            if (!summary.ActionSummaries.Any(a => a.FinishState == FinishState.Cancelled)
                && !this.IsSendErrorCheckBoxVisible)
            {
                this.ThankYouForInstallingTitleVisibility = Visibility.Visible;
            }
            else
            {
                this.ThankYouForInstallingTitleVisibility = Visibility.Collapsed;
            }
        }

        private void InitializeCanceledInstallationTitleVisibility(InstallationSummary summary)
        {
            if (summary.ActionSummaries.Any(a => a.FinishState == FinishState.Cancelled))
            {
                this.CanceledInstallationTitleVisibility = Visibility.Visible;
            }
            else
            {
                this.CanceledInstallationTitleVisibility = Visibility.Collapsed;
            }
        }

        private void InitializeFailedInstallationTextVisibility(InstallationSummary summary)
        {
            if (!summary.ActionSummaries.Any(a => a.FinishState == FinishState.Cancelled))
            {
                this.FailedInstallationTextVisibility = this.IsSendErrorCheckBoxVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                this.FailedInstallationTextVisibility = Visibility.Collapsed;
            }
        }
    }
}
