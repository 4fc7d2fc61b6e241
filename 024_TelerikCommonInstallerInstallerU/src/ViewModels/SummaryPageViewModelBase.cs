/*
 * Drives the final installer page, built from an installation summary. The constructor makes one
 * row per product action, reads the overall finish state and picks the title, text and
 * error-report options from it. On failure it also gathers the error details and enables their
 * preview. Services arrive later through Initialize, which Unity calls as an injection method and
 * which also hooks the shutdown event used to clean the downloads folder. The Done command marks
 * the page busy and queues OnDone on the dispatcher, which by default shuts the application down.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
	public abstract class SummaryPageViewModelBase : NavigationPageViewModel
	{
		private const string SuccessfulInstallationTitle = "Your installation is complete.";
		private const string SuccessfulInstallationText = "Run Test Studio and check the samples to get started.";
        private const string FailedInstallationTitle = "Oops, it seems we’ve hit an installation problem.";
		private const string FailedInstallationText = "We’d love to know about that problem. Just leave the feedback box checked.";
		private const string CanceledInstallationTitle = "Installation canceled.";

	    private readonly DelegateCommand doneCommand;
        private readonly DelegateCommand previewErrorReportCommand;

        private IErrorReportDialogService errorReportPreviewService;
        private RuntimeServiceClient trackingService;
	    private bool busy;
	    private ShutdownHandler shutdownHandler;

		/// <summary>
		/// Creates no commands, summaries or titles, so DoneCommand and PreviewErrorReportCommand
		/// return null on an instance built this way.
		/// </summary>
		public SummaryPageViewModelBase()
		{
		}

		public SummaryPageViewModelBase(InstallationSummary summary)
		{
		    this.ProductSummaries = this.CreateProductSummaryViewModels(summary);

		    this.doneCommand = new DelegateCommand(OnDoneAsync);
		    this.previewErrorReportCommand = new DelegateCommand(DisplayErrorReports);

		    // Only Failed, Cancelled and Successful set a title; for any other state SummaryTitle
		    // and SummaryText stay null.
		    this.OverallFinishedState = summary.GetOverallFinishState();
			switch (this.OverallFinishedState)
			{
                case FinishState.Failed:
				{
					this.SummaryTitle = FailedInstallationTitle;
					this.SummaryText = FailedInstallationText;

					// The send-report box starts checked and is shown only when the installation
					// failed.
					this.ShouldSendErrorReport = true;
					this.IsSendErrorCheckBoxVisible = true;

				    this.ErrorReports = GetErrorReports(summary);
                    // Preview is enabled here only for failures; afterwards SetNavigationPending
                    // also sets it.
                    this.previewErrorReportCommand.CanExecute = true;
					break;
				}
                case FinishState.Cancelled:
				{
					// Cancelled sets no SummaryText, so it stays null.
					this.SummaryTitle = CanceledInstallationTitle;
					this.IsSendErrorCheckBoxVisible = false;

					break;
				}
                case FinishState.Successful:
				{
				    this.SummaryTitle = SuccessfulInstallationTitle;
				    this.SummaryText = SuccessfulInstallationText;

                    this.IsSendErrorCheckBoxVisible = false;

					break;
				}
			}
		}

        public List<ProductSummaryViewModel> ProductSummaries { get; set; }

        public virtual FinishState OverallFinishedState { get; private set; }

        public bool IsSendErrorCheckBoxVisible { get; protected set; }

        public bool ShouldSendErrorReport { get; set; }

        public List<ProductInstallationErrorInfo> ErrorReports { get; private set; }

        public bool ShouldCleanDownloadsFolder { get; set; }

        public string SummaryTitle { get; set; }

        public string SummaryText { get; set; }

	    public bool Busy
	    {
	        get { return busy; }
	        set
	        {
	            if (busy == value)
	            {
	                return;
	            }

                busy = value;
	            RaisePropertyChanged(nameof(Busy));
	        }
	    }

		public ICommand DoneCommand
		{
			get { return doneCommand; }
		}

        public ICommand PreviewErrorReportCommand
        {
            get { return previewErrorReportCommand; }
        }

        /// <summary>
        /// Unity calls this after construction. It must run before the preview command is used,
        /// since DisplayErrorReports calls the service stored here.
        /// </summary>
        [InjectionMethod]
	    public void Initialize(IErrorReportDialogService errorReportPreviewService, RuntimeServiceClient trackingService, ShutdownHandler shutdownHandler)
	    {
	        this.shutdownHandler = shutdownHandler;
	        this.shutdownHandler.ShutdownStarted += ShutdownHandler_ShutdownStarted;

	        this.errorReportPreviewService = errorReportPreviewService;
            this.trackingService = trackingService;
        }

		/// <summary>
		/// Both commands are disabled while navigation is pending and enabled otherwise, whatever
		/// the finish state.
		/// </summary>
		public override void SetNavigationPending(bool navigationPending)
		{
			base.SetNavigationPending(navigationPending);

		    var doneCmd = (DelegateCommand) this.DoneCommand;
			doneCmd.CanExecute = !navigationPending;

            var previewErrorCmd = this.previewErrorReportCommand;
		    previewErrorCmd.CanExecute = !navigationPending;
		}

		protected bool CheckForFailedInstallations(InstallationSummary summary)
		{
			// Returns true at the first failed action; a summary with no actions gives false.
			foreach (ActionSummary actionSummary in summary.ActionSummaries)
			{
				if (actionSummary.FinishState == FinishState.Failed)
				{
					return true;
				}
			}

			return false;
		}

        protected virtual void OnDoneAsync(object param)
        {
            // Busy is set before the command is disabled and is not reset here, because the
            // default OnDone ends the application.
            this.Busy = true;

            var cmd = (DelegateCommand)this.DoneCommand;
            cmd.CanExecute = !this.Busy;

            // Queues OnDone on the current thread's dispatcher so it runs after this command
            // handler returns instead of inside it.
            Dispatcher.CurrentDispatcher.BeginInvoke((System.Action)OnDone);
        }

        protected virtual void OnDone()
        {
            this.NavigateAway();
        }

	    private void ShutdownHandler_ShutdownStarted(object sender, CancelEventArgs e)
	    {
	        // Depends on the public ShouldCleanDownloadsFolder flag, which this class never sets
	        // itself.
	        if (this.ShouldCleanDownloadsFolder)
	        {
	            var cleaner = new DirectoryCleaner();
	            cleaner.CleanDownloads();
	        }
	    }

	    private List<ProductSummaryViewModel> CreateProductSummaryViewModels(InstallationSummary summary)
	    {
	        var result = new List<ProductSummaryViewModel>();

	        foreach (var actionSummary in summary.ActionSummaries)
	        {
	            // The group is upper-cased with ToUpper, so a null Product or Group throws here
	            // and stops construction.
	            var versionViewModel = new ProductSummaryViewModel(actionSummary.Product.Name, actionSummary.Product.Group.ToUpper(), actionSummary.FinishState);
                result.Add(versionViewModel);
	        }

	        return result;
	    }

		private void NavigateAway()
		{
		    // Shuts down the whole WPF application rather than moving to another page.
		    System.Windows.Application.Current.Shutdown();
		}

	    private List<ProductInstallationErrorInfo> GetErrorReports(InstallationSummary summary)
        {
	        // Keeps only actions that carry error info. Example: three actions, one of which
	        // failed with details, give a list of one report.
	        var errorReports = summary.ActionSummaries
	            .Where(a => a.ErrorInfo != null)
	            .Select(a => a.ErrorInfo)
                .ToList();

	        return errorReports;
	    }

        private void DisplayErrorReports(object o)
	    {
	        this.errorReportPreviewService.ShowErrorReportPreview(this.ErrorReports);
	    }
	}
}
