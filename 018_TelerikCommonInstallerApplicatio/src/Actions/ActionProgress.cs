using System;

using Telerik.CommonInstaller.Application.ProgressTracking;

namespace Telerik.CommonInstaller.Application.Actions
{
	/// <summary>
	/// Represents an action progress.
	/// </summary>
	public class ActionProgress
	{
		#region Fields

		private readonly ProgressTracker progressTracker;
		private readonly InstallActionBase action;
		private string defaultInstallProgressText;

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the state of action changes.
		/// </summary>
		public event EventHandler StateChanged;

		/// <summary>
		/// Occurs when the progress of action is completed successfully.
		/// </summary>
		public event EventHandler Completed;

		/// <summary>
		/// Occurs when the progress of action has failed.
		/// </summary>
		public event EventHandler<ActionFailedEventArgs> Failed;

		/// <summary>
		/// Occurs when the progress of action is cancelled.
		/// </summary>
		public event EventHandler Cancelled;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the action state.
		/// </summary>
		public ActionState State { get; set; }

		/// <summary>
		/// Gets or sets the value indicating whether the progress bar is indeterminate.
		/// </summary>
		public bool IsIndeterminate { get; set; }

		/// <summary>
		/// Gets or sets the progress text.
		/// </summary>
		public string ProgressText { get; set; }

		/// <summary>
		/// Gets or sets the progress percentage.
		/// </summary>
		public double ProgressPercentage { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ActionProgress"/> class.
		/// </summary>
		/// <param name="action">The action.</param>
		/// <param name="defaultInstallProgressText">The default install progress text, if the install process does not provide progress indication.</param>
		public ActionProgress(InstallActionBase action, string defaultInstallProgressText)
		{
			this.action = action;
			this.action.StateChanged += ActionStateChanged;

			var downloadTracker = new ProgressTracker();
			downloadTracker.TrackSingleAction(action);

			progressTracker = downloadTracker;
			progressTracker.DownloadProgressChanged += ProgressTracker_DownloadProgressChanged;
			progressTracker.CurrentInstallationProgressChanged += ProgressTracker_CurrentInstallationProgressChanged;

			IsIndeterminate = false;
			ProgressText = "PENDING...";

			this.defaultInstallProgressText = defaultInstallProgressText;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Checks whether the current action is finished.
		/// </summary>
		/// <returns>Returns true of action is Completed, Cancelled or Failed; otherwise returns false.</returns>
		protected bool CheckActionFinished()
		{
			return action.ActionState == ActionState.Completed || action.ActionState == ActionState.Cancelled || action.ActionState == ActionState.Failed;
		}

		/// <summary>
		/// Called when the state of action changes.
		/// </summary>
		private void ActionStateChanged(object sender, EventArgs e)
		{
			switch (action.ActionState)
			{
				case ActionState.Completed:
					RaiseCompleted();
					break;

				case ActionState.Cancelled:
					RaiseCancelled();
					break;

				case ActionState.Failed:
					RaiseFailed();
					break;

				default:
					OnStateChanged();
					break;
			}
		}

		/// <summary>
		/// Raises the Failed event.
		/// </summary>
		private void RaiseFailed()
		{
			var evnt = Failed;
			if (evnt != null)
				evnt(this, new ActionFailedEventArgs(action.ErrorInfo));
		}

		/// <summary>
		/// Raises the Cancelled event.
		/// </summary>
		private void RaiseCancelled()
		{
			var evnt = Cancelled;
			if (evnt != null)
				evnt(this, new EventArgs());
		}

		/// <summary>
		/// Raises the Completed event.
		/// </summary>
		private void RaiseCompleted()
		{
			var evnt = Completed;
			if (evnt != null)
				evnt(this, new EventArgs());
		}

		/// <summary>
		/// Raises the StateChanged event.
		/// </summary>
		private void OnStateChanged()
		{
			var evnt = StateChanged;
			if (evnt != null)
				evnt(this, new EventArgs());
		}

		/// <summary>
		/// Handles the DownloadProgressChanged event of the progress tracker.
		/// </summary>
		private void ProgressTracker_DownloadProgressChanged(object sender, EventArgs e)
		{
			ProgressPercentage = progressTracker.DownloadProgress;
			IsIndeterminate = false;
			ProgressText = "DOWNLOADING...";

			OnStateChanged();
		}

		/// <summary>
		/// Handles the CurrentInstallationProgressChanged event of the progress tracker.
		/// </summary>
		private void ProgressTracker_CurrentInstallationProgressChanged(object sender, EventArgs e)
		{
			IsIndeterminate = true;
			ProgressText = defaultInstallProgressText;

			OnStateChanged();
		}

		#endregion
	}
}
