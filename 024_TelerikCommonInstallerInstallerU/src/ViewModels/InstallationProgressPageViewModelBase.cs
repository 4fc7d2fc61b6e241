/*
 * Drives an installation progress page: once the page is shown it starts the product actions on a
 * worker thread, mirrors the progress tracker's values and messages into bindable properties, and
 * on completion ends the session with a reason and moves to the next step. Each update is passed
 * through MainDispatcher.Invoke so the bound properties are set on the dispatcher's thread.
 * Initialize has to run first, because it supplies the dispatcher, dialog service and shutdown
 * handler and attaches every event handler. StartBannerIteration has to run before completion,
 * because completion handling stops the banner iterator it creates. A lock and a pending flag make
 * completion handling wait until the start attempt has been made, and cancel requests from the
 * button, from a service dialog or from application shutdown all end in an asynchronous cancel of
 * every action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.ProgressTracking;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.InstallerUIBase.Banners;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
	public abstract partial class InstallationProgressPageViewModelBase : NavigationPageViewModel
	{
		/// <summary>
		/// Navigation arguments handed to Navigate once installation has finished; see
		/// NavigateToNextStep.
		/// </summary>
		private readonly NavigationEventArgsBase nextStep;
		/// <summary>
		/// Guards navigationPending so that the worker started in OnNavigated and the completion
		/// handler agree on whether the start attempt has been made.
		/// </summary>
		private readonly object navigationSyncLock = new object();
		private readonly InstallationService installationService;
		private readonly DelegateCommand cancelCommand;
		private readonly BannerIterationInfo bannerInfo;

		private ShutdownHandler shutdownHandler;
		/// <summary>
		/// True until OnNavigated's worker has tried to start the actions; while it is set,
		/// OnInstallationFinished returns without doing anything.
		/// </summary>
		private bool navigationPending = true;
		/// <summary>
		/// Set while CancelAllActions runs on a worker thread; a shutdown request that arrives then
		/// is blocked without showing the cancel dialog again.
		/// </summary>
		private bool shutdownInProgress;
		private IList<InstallActionBase> productActions;

		private double downloadProgress;
		private double chunkyDownloadProgress;
		private double downloadedMegabytes;
		private double totalMegabytesToDownload;
		private double totalInstallProgress;
		private double currentInstallProgress;
		private string downloadProgressMessage;
		private string totalInstallProgressMessage;
		private string currentInstallProgressMessage;
		private double pendingInstallProgress;
		private int completedInstallOperationsCount;
		private int totalInstallOperationsCount;
		private bool currentInstallProgressDeterminate;

		public InstallationProgressPageViewModelBase(IList<InstallActionBase> productActions,
													InstallationService installationService,
													BannerIterationInfo bannerInfo,
													NavigationEventArgsBase nextStep,
													bool showDownloadProgress)
		{
			this.nextStep = nextStep;
			this.installationService = installationService;
			// Kept so that Subscribe and Unsubscribe attach to and detach from the same tracker
			// instance.
			this.ProgressTracker = installationService.ProgressTracker;
			this.ShouldShowDownloadProgress = showDownloadProgress;
			this.bannerInfo = bannerInfo;

			// The command parameter is ignored; DisableCancelCommand later sets CanExecute to
			// false when the service starts cancelling.
			this.cancelCommand = new DelegateCommand(x => this.Cancel());

			this.productActions = productActions;
		}

		public BannerIterator BannerIterator { get; private set; }

		/// <summary>
		/// Gets the command exposed as cancel button command in the view model.
		/// </summary>
		public ICommand CancelCommand
		{
			get
			{
				return this.cancelCommand;
			}
		}

		public string TotalInstallProgressMessage
		{
			get
			{
				return this.totalInstallProgressMessage;
			}

			set
			{
				if (this.totalInstallProgressMessage == value)
				{
					return;
				}

				this.totalInstallProgressMessage = value;
				this.RaisePropertyChanged("TotalInstallProgressMessage");
			}
		}

		public string CurrentInstallProgressMessage
		{
			get
			{
				return this.currentInstallProgressMessage;
			}

			set
			{
				if (this.currentInstallProgressMessage == value)
				{
					return;
				}

				this.currentInstallProgressMessage = value;
				this.RaisePropertyChanged("CurrentInstallProgressMessage");
			}
		}

		public string DownloadProgressMessage
		{
			get
			{
				return this.downloadProgressMessage;
			}

			set
			{
				if (this.downloadProgressMessage == value)
				{
					return;
				}

				this.downloadProgressMessage = value;
				this.RaisePropertyChanged("DownloadProgressMessage");
			}
		}

		public virtual double DownloadProgress
		{
			get
			{
				return this.downloadProgress;
			}

			set
			{
				if (this.downloadProgress == value)
				{
					return;
				}

				this.downloadProgress = value;
				this.RaisePropertyChanged("DownloadProgress");
			}
		}

		/// <summary>
		/// This property is updated with smaller step in order to better reflect the download progress in the UI
		/// The regular <see cref="DownloadProgress"/> is used on AP because even changing it twice per second hogs the CPU
		/// and it takes extremely long for the installer to complete.
		/// </summary>
		public double ChunkyDownloadProgress
		{
			get
			{
				return this.chunkyDownloadProgress;
			}

			set
			{
				if (this.chunkyDownloadProgress == value)
				{
					return;
				}

				this.chunkyDownloadProgress = value;
				this.RaisePropertyChanged("ChunkyDownloadProgress");
			}
		}

		public double DownloadedMegabytes
		{
			get
			{
				return this.downloadedMegabytes;
			}

			set
			{
				// Unlike most setters here, this one has no equality check, so every download
				// update raises PropertyChanged even when the value is the same.
				this.downloadedMegabytes = value;
				this.RaisePropertyChanged("DownloadedMegabytes");
			}
		}

		public double TotalMegabytesToDownload
		{
			get
			{
				return this.totalMegabytesToDownload;
			}

			set
			{
				// Like DownloadedMegabytes, this always raises PropertyChanged, with no equality
				// check.
				this.totalMegabytesToDownload = value;
				this.RaisePropertyChanged("TotalMegabytesToDownload");
			}
		}

		public bool ShouldShowDownloadProgress { get; protected set; }

		public double TotalInstallProgress
		{
			get
			{
				return this.totalInstallProgress;
			}

			set
			{
				if (this.totalInstallProgress == value)
				{
					return;
				}

				this.totalInstallProgress = value;
				this.RaisePropertyChanged("TotalInstallProgress");
			}
		}

		public int CompletedInstallOperationsCount
		{
			get
			{
				return this.completedInstallOperationsCount;
			}

			set
			{
				if (this.completedInstallOperationsCount == value)
				{
					return;
				}

				this.completedInstallOperationsCount = value;
				this.RaisePropertyChanged("CompletedInstallOperationsCount");
			}
		}

		public int TotalInstallOperationsCount
		{
			get
			{
				return this.totalInstallOperationsCount;
			}

			set
			{
				if (this.totalInstallOperationsCount == value)
				{
					return;
				}

				this.totalInstallOperationsCount = value;
				this.RaisePropertyChanged("TotalInstallOperationsCount");
			}
		}

		public double CurrentInstallProgress
		{
			get
			{
				return this.currentInstallProgress;
			}

			set
			{
				if (this.currentInstallProgress == value)
				{
					return;
				}

				this.currentInstallProgress = value;
				this.RaisePropertyChanged("CurrentInstallProgress");
			}
		}

		public double PendingInstallProgress
		{
			get
			{
				return this.pendingInstallProgress;
			}

			set
			{
				if (this.pendingInstallProgress == value)
				{
					return;
				}

				this.pendingInstallProgress = value;
				this.RaisePropertyChanged("PendingInstallProgress");
			}
		}

		public bool CurrentInstallProgressDeterminate
		{
			get
			{
				return this.currentInstallProgressDeterminate;
			}

			set
			{
				if (this.currentInstallProgressDeterminate == value)
				{
					return;
				}

				this.currentInstallProgressDeterminate = value;
				this.RaisePropertyChanged("CurrentInstallProgressDeterminate");
			}
		}

		public virtual InstallationSummary InstallationSummary { get; private set; }

		protected IInstallerDialogService DialogService { get; private set; }

		protected Dispatcher MainDispatcher { get; private set; }

		protected ProgressTracker ProgressTracker { get; private set; }

		/// <summary>
		/// Called by the Unity container after construction. Handlers are attached before
		/// UpdateProgress pulls the tracker's current values, so the page starts with the existing
		/// progress instead of waiting for the next change event.
		/// </summary>
		[InjectionMethod]
		public void Initialize(ShutdownHandler shutdownHandler, IInstallerDialogService dialogService, Dispatcher mainDispatcher)
		{
			this.shutdownHandler = shutdownHandler;
			this.MainDispatcher = mainDispatcher;
			this.DialogService = dialogService;

			this.Subscribe();
			this.UpdateProgress();
		}

		public void StartBannerIteration()
		{
			// Uses MainDispatcher, so Initialize must have run; this is the iterator that
			// OnInstallationFinished later stops.
			this.BannerIterator = new BannerIterator(this.bannerInfo.BannerImageSources, this.bannerInfo.IterationInterval, this.MainDispatcher);

			Action bannerIteratorStart = () => this.BannerIterator.Start();
			// Start runs on a thread-pool thread through the delegate's BeginInvoke. EndInvoke
			// rethrows anything Start threw, and that cancels all actions and throws the same
			// exception again from a delegate run on the main dispatcher.
			AsyncCallback callback = (r) =>
			{
				try
				{
					bannerIteratorStart.EndInvoke(r);
				}
				catch (Exception ex)
				{
					this.installationService.CancelAllActions();

					this.MainDispatcher.Invoke(new Action(() => { throw ex; }));
				}
			};

			bannerIteratorStart.BeginInvoke(callback, null);
		}

		public override void OnNavigated()
		{
			base.OnNavigated();

			// Runs on a pool thread while holding the lock. The actions are started only when
			// CheckForInterferingProcesses returns true, but navigationPending is cleared in
			// either case.
			Action navigate = () =>
			{
				lock (this.navigationSyncLock)
				{
					if (this.CheckForInterferingProcesses())
					{
						this.installationService.StartActions(this.productActions);
					}

					this.navigationPending = false;

					// InstallationFinished may already have fired while navigationPending was
					// still true, and that handler would have returned early. This check catches
					// that case and runs completion handling on a separate pool thread.
					if (this.installationService.InstallationComplete)
					{
						new Action(() => this.OnInstallationFinished()).BeginInvoke(null, null);
					}
				}
			};

			// EndInvoke runs on the main dispatcher, so an exception from the worker is rethrown
			// on the dispatcher's thread.
			AsyncCallback callback = (r) => this.MainDispatcher.Invoke(new Action(() => navigate.EndInvoke(r)));
			navigate.BeginInvoke(callback, null);
		}

		/// <summary>
		/// Detaches every handler before the page is left, so later service or tracker events no
		/// longer update this view model or open its dialogs.
		/// </summary>
		protected virtual void OnNavigating()
		{
			this.Unsubscribe();
		}

		/// <summary>
		/// Cancels the installation, but shows a confirmation dialog before it.
		/// </summary>
		protected virtual void Cancel()
		{
			// Abort ends the session as user-canceled and then starts cancelling all actions.
			// Minimize asks for the window to be minimized, and any other choice leaves the
			// installation running.
			var selectedDialogOption = this.DialogService.ShowDialog(null, null, null, RequestedDialogType.CancelDialog);

			if (selectedDialogOption == DialogOption.Abort)
			{
				this.OnCancel();
				this.CancelInstallationsAsync();
			}
			else if (selectedDialogOption == DialogOption.Minimize)
			{
				this.RequestMinimize();
			}
		}

		protected void CancelInstallationsAsync()
		{
			// The flag is set on the worker thread before CancelAllActions runs, and it is cleared
			// in the callback only after EndInvoke returns normally; a failure is instead rethrown
			// on the main dispatcher.
			Action cancel = () =>
			{
				this.shutdownInProgress = true;
				this.installationService.CancelAllActions();
			};

			AsyncCallback callback = (r) =>
			{
				try
				{
					cancel.EndInvoke(r);
					this.shutdownInProgress = false;
				}
				catch (Exception ex)
				{
					this.MainDispatcher.Invoke(new Action(() => { throw ex; }));
				}
			};

			cancel.BeginInvoke(callback, null);
		}

		/// <summary>
		/// Needs InstallationSummary, which is assigned only in OnInstallationFinished; called
		/// before that, CheckForActionsWithState throws.
		/// </summary>
		protected bool CheckForFailedActions()
		{
			return this.CheckForActionsWithState(FinishState.Failed);
		}

		protected virtual void UpdateCurrentInstallProgress()
		{
			// Dispatcher.Invoke is synchronous: the thread that raised the tracker event waits
			// until the property has been set on the dispatcher's thread.
			this.MainDispatcher.Invoke(new Action(() => this.CurrentInstallProgress = this.ProgressTracker.CurrentInstallationProgress));
		}

		protected virtual void UpdateTotalInstallationProgress()
		{
			// These are three separate dispatcher calls, so between them a binding can see the new
			// percentage alongside the old operation counts.
			this.MainDispatcher.Invoke(new Action(() => this.TotalInstallProgress = this.ProgressTracker.InstallationProgress));
			this.MainDispatcher.Invoke(new Action(() => this.TotalInstallOperationsCount = this.ProgressTracker.TotalInstallOperationsCount));
			this.MainDispatcher.Invoke(new Action(() => this.CompletedInstallOperationsCount = this.ProgressTracker.CompletedInstallOperationsCount));
		}

		protected virtual void UpdateCurrentInstallationProgressMessage()
		{
			this.MainDispatcher.Invoke(new Action(() => this.CurrentInstallProgressMessage = this.ProgressTracker.CurrentInstallationProgressMessage));
		}

		protected virtual void NavigateToNextStep()
		{
			this.Navigate(this.nextStep);
		}

		protected virtual void EndSession(SessionEndReasonType endReason)
		{
			SessionService.Instance.EndSession(endReason, true);
		}

		protected virtual void OnCancel()
		{
			this.EndSession(SessionEndReasonType.UserCanceled);
		}

		/// <summary>
		/// Builds the warning text. For running applications "A" and "B" it gives the fixed
		/// sentence, then "    - A" and "    - B", and each of the three ends in a line break from
		/// AppendLine. An empty sequence gives only the sentence line.
		/// </summary>
		private string GetCloseRunningInterferingApplicationsMessage(IEnumerable<string> runningApplications)
		{
			var messageBuilder = new StringBuilder();

			messageBuilder.AppendLine("The installer has detected that the following applications are running and may interfere with the installation. Please close these applications before proceeding:");
			foreach (var application in runningApplications)
			{
				messageBuilder.AppendLine(string.Format("    - {0}", application));
			}

			return messageBuilder.ToString();
		}

		private bool CheckForCanceledActions()
		{
			return this.CheckForActionsWithState(FinishState.Cancelled);
		}

		/// <summary>
		/// Returns true at the first action summary with the given finish state and false for none,
		/// including an empty list. Throws InvalidOperationException while InstallationSummary is
		/// still null.
		/// </summary>
		private bool CheckForActionsWithState(FinishState state)
		{
			if (this.InstallationSummary == null)
			{
				throw new InvalidOperationException();
			}

			foreach (var summary in this.InstallationSummary.ActionSummaries)
			{
				if (summary.FinishState == state)
				{
					return true;
				}
			}

			return false;
		}

		private void InstallationService_DialogRequested(object sender, DialogRequestedEventArgs e)
		{
			// The dialog is shown synchronously on the main dispatcher and the chosen option is
			// written back into the event args, so the code that raised the event can read it
			// after the handler returns. An Error dialog answered Yes, or any Cancel-type dialog
			// whatever the answer, ends the session as user-canceled and cancels all actions.
			this.MainDispatcher.Invoke(
				new Action(() =>
				{
					e.DialogResult = this.DialogService.ShowDialog(e.Title, e.Message, e.DialogOptions, e.DialogType);
					if (((e.DialogType == RequestedDialogType.Error) && (e.DialogResult == DialogOption.Yes)) ||
						e.DialogType == RequestedDialogType.Cancel)
					{
						this.OnCancel();
						this.CancelInstallationsAsync();
					}
				}));
		}

		private void ShutdownHandlerShutdownStarted(object sender, CancelEventArgs e)
		{
			// Shutdown goes ahead only once installation is complete. Otherwise it is always
			// blocked: either a cancel is already running, or the user gets the cancel
			// confirmation, where Abort starts one.
			if (this.installationService.InstallationComplete)
			{
				return;
			}

			if (this.shutdownInProgress)
			{
				e.Cancel = true;
				return;
			}

			this.Cancel();
			e.Cancel = true;
		}

		private void UpdateProgress()
		{
			// Chunky download progress is not refreshed here, so that property keeps its default
			// until the first ChunkyDownloadProgressChanged event.
			this.UpdateDownloadProgress();
			this.UpdateTotalInstallationProgress();
			this.UpdateCurrentInstallProgress();
			this.UpdatePendingInstallationProgress();
			this.UpdateDownloadProgressMessage();
			this.UpdateInstallationProgressMessage();
			this.UpdateCurrentInstallationProgressMessage();
			this.UpdateCurrentInstallationProgressDeterminate();
		}

		private void UpdateDownloadProgress()
		{
			this.MainDispatcher.Invoke(new Action(() => this.DownloadProgress = this.ProgressTracker.DownloadProgress));
			this.MainDispatcher.Invoke(new Action(() => this.DownloadedMegabytes = this.ProgressTracker.DownloadedMegabytes));
			this.MainDispatcher.Invoke(new Action(() => this.TotalMegabytesToDownload = this.ProgressTracker.TotalMegabytesToDownload));
		}

		private void UpdateChunkyDownloadProgress()
		{
			this.MainDispatcher.Invoke(new Action(() => this.ChunkyDownloadProgress = this.ProgressTracker.ChunkyDownloadProgress));
		}

		private void UpdatePendingInstallationProgress()
		{
			this.MainDispatcher.Invoke(new Action(() => this.PendingInstallProgress = this.ProgressTracker.PendingInstallationProgress));
		}

		private void UpdateDownloadProgressMessage()
		{
			this.MainDispatcher.Invoke(new Action(() => this.DownloadProgressMessage = this.ProgressTracker.DownloadProgressMessage));
		}

		private void UpdateInstallationProgressMessage()
		{
			this.MainDispatcher.Invoke(new Action(() => this.TotalInstallProgressMessage = this.ProgressTracker.InstallationProgressMessage));
		}

		private void UpdateCurrentInstallationProgressDeterminate()
		{
			this.MainDispatcher.Invoke(new Action(() => this.CurrentInstallProgressDeterminate = this.ProgressTracker.CurrentInstallationProgressDeterminate));
		}

		private void ProgressTracker_DownloadProgressChanged(object sender, EventArgs e)
		{
			this.UpdateDownloadProgress();
		}

		private void ProgressTracker_ChunkyDownloadProgressChanged(object sender, EventArgs e)
		{
			this.UpdateChunkyDownloadProgress();
		}

		private void ProgressTracker_InstallationProgressChanged(object sender, EventArgs e)
		{
			this.UpdateTotalInstallationProgress();
		}

		private void ProgressTracker_CurrentInstallationProgressChanged(object sender, EventArgs e)
		{
			this.UpdateCurrentInstallProgress();
		}

		private void ProgressTracker_PendingInstallationProgressChanged(object sender, EventArgs e)
		{
			this.UpdatePendingInstallationProgress();
		}

		private void ProgressTracker_DownloadProgressMessageChanged(object sender, EventArgs e)
		{
			this.UpdateDownloadProgressMessage();
		}

		private void ProgressTracker_InstallationProgressMessageChanged(object sender, EventArgs e)
		{
			this.UpdateInstallationProgressMessage();
		}

		private void ProgressTracker_CurrentInstallationProgressMessageChanged(object sender, EventArgs e)
		{
			this.UpdateCurrentInstallationProgressMessage();
		}

		private void ProgressTracker_CurrentInstallationProgressDeterminedChanged(object sender, EventArgs e)
		{
			this.UpdateCurrentInstallationProgressDeterminate();
		}

		private void DisableCancelCommand(object sender, EventArgs args)
		{
			// Raised by the service when cancelling begins; turning the command off keeps the
			// button from sending a second cancel request.
			this.MainDispatcher.Invoke(new Action(() => this.cancelCommand.CanExecute = false));
		}

		private void InstallationService_InstallationFinished(object sender, EventArgs args)
		{
			// OnInstallationFinished runs on a pool thread rather than on the thread that raised
			// the event, so the event call returns at once. EndInvoke runs on the main dispatcher
			// and rethrows any failure there.
			Action r = () => { this.OnInstallationFinished(); };
			AsyncCallback callback = (e) => this.MainDispatcher.Invoke(new Action(() => r.EndInvoke(e)));

			r.BeginInvoke(callback, null);
		}

		private void OnInstallationFinished()
		{
			// Only the flag check is under the lock. If the start attempt has not happened yet,
			// this returns, and OnNavigated's worker calls it again once it sees
			// InstallationComplete.
			lock (this.navigationSyncLock)
			{
				if (this.navigationPending)
				{
					return;
				}
			}

			// Throws if StartBannerIteration never ran, since that is where the iterator is
			// created.
			this.BannerIterator.Stop();
			this.InstallationSummary = this.installationService.InstallationSummary;

			// Failure comes first: a summary with both a failed and a cancelled action ends the
			// session as Failure, and only a summary with neither ends it as Success.
			if (this.CheckForFailedActions())
			{
				this.EndSession(SessionEndReasonType.Failure);
			}
			else if (this.CheckForCanceledActions())
			{
				this.EndSession(SessionEndReasonType.UserCanceled);
			}
			else
			{
				this.EndSession(SessionEndReasonType.Success);
			}

			this.OnNavigating();

			//// Move our execution to the main thread so it can be executed within the navigation service
			this.MainDispatcher.Invoke(new Action(() => this.NavigateToNextStep()));
		}

		/// <summary>
		/// Each handler attached here has a matching removal in Unsubscribe. Add any new
		/// subscription to both, or the page keeps receiving events after it has been left.
		/// </summary>
		private void Subscribe()
		{
			this.shutdownHandler.ShutdownStarted += this.ShutdownHandlerShutdownStarted;
			this.installationService.Cancelling += this.DisableCancelCommand;
			this.installationService.InstallationFinished += this.InstallationService_InstallationFinished;
			this.installationService.DialogRequested += this.InstallationService_DialogRequested;

			this.ProgressTracker.DownloadProgressChanged += this.ProgressTracker_DownloadProgressChanged;
			this.ProgressTracker.ChunkyDownloadProgressChanged += this.ProgressTracker_ChunkyDownloadProgressChanged;
			this.ProgressTracker.InstallationProgressChanged += this.ProgressTracker_InstallationProgressChanged;
			this.ProgressTracker.CurrentInstallationProgressChanged += this.ProgressTracker_CurrentInstallationProgressChanged;
			this.ProgressTracker.PendingInstallationProgressChanged += this.ProgressTracker_PendingInstallationProgressChanged;
			this.ProgressTracker.DownloadProgressMessageChanged += this.ProgressTracker_DownloadProgressMessageChanged;
			this.ProgressTracker.InstallationProgressMessageChanged += this.ProgressTracker_InstallationProgressMessageChanged;
			this.ProgressTracker.CurrentInstallationProgressMessageChanged += this.ProgressTracker_CurrentInstallationProgressMessageChanged;
			this.ProgressTracker.CurrentInstallationProgressDeterminateChanged += this.ProgressTracker_CurrentInstallationProgressDeterminedChanged;
		}

		private void Unsubscribe()
		{
			this.shutdownHandler.ShutdownStarted -= this.ShutdownHandlerShutdownStarted;
			this.installationService.Cancelling -= this.DisableCancelCommand;
			this.installationService.InstallationFinished -= this.InstallationService_InstallationFinished;
			this.installationService.DialogRequested -= this.InstallationService_DialogRequested;

			this.ProgressTracker.DownloadProgressChanged -= this.ProgressTracker_DownloadProgressChanged;
			this.ProgressTracker.ChunkyDownloadProgressChanged -= this.ProgressTracker_ChunkyDownloadProgressChanged;
			this.ProgressTracker.InstallationProgressChanged -= this.ProgressTracker_InstallationProgressChanged;
			this.ProgressTracker.CurrentInstallationProgressChanged -= this.ProgressTracker_CurrentInstallationProgressChanged;
			this.ProgressTracker.PendingInstallationProgressChanged -= this.ProgressTracker_PendingInstallationProgressChanged;
			this.ProgressTracker.DownloadProgressMessageChanged -= this.ProgressTracker_DownloadProgressMessageChanged;
			this.ProgressTracker.InstallationProgressMessageChanged -= this.ProgressTracker_InstallationProgressMessageChanged;
			this.ProgressTracker.CurrentInstallationProgressMessageChanged -= this.ProgressTracker_CurrentInstallationProgressMessageChanged;
			this.ProgressTracker.CurrentInstallationProgressDeterminateChanged -= this.ProgressTracker_CurrentInstallationProgressDeterminedChanged;
		}
	}
}
