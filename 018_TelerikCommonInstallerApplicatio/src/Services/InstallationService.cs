/*
 * Runs a batch of install actions and lets callers cancel them: each action is initialized, the
 * batch is handed to the observer and progress tracker, then each action is started and recorded
 * for later cancellation. One lock guards the started list and the observer reads, so starting,
 * cancelling and status queries don't interleave. The dialog and finished events are forwarded to
 * the installer's dialog handler and the observer, which raise them.
 */
using System;
using System.Collections.Generic;

using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.ProgressTracking;

namespace Telerik.CommonInstaller.Application.Services
{
	public class InstallationService
	{
		private readonly object actionsLock = new object();

		private readonly List<InstallActionBase> startedActions = new List<InstallActionBase>();

		private readonly ActionObserver actionObserver;

		private readonly ProgressTracker progressTracker;

		private readonly ProductInstaller installer;

		public InstallationService()
			: this(new ActionObserver(), new ProgressTracker(), ProductInstaller.Instance)
		{
		}

		public InstallationService(ActionObserver actionObserver, ProgressTracker progressTracker, ProductInstaller installer)
		{
			this.actionObserver = actionObserver;
			this.progressTracker = progressTracker;
			this.installer = installer;
		}

		public event EventHandler Cancelling;

		public event EventHandler<DialogRequestedEventArgs> DialogRequested
		{
			add
			{
				this.installer.DialogHandler.DialogRequested += value;
			}

			remove
			{
				this.installer.DialogHandler.DialogRequested -= value;
			}
		}

		public event EventHandler InstallationFinished
		{
			add
			{
				this.actionObserver.InstallationFinished += value;
			}

			remove
			{
				this.actionObserver.InstallationFinished -= value;
			}
		}

		public bool InstallationComplete
		{
			get
			{
				// Waits on the lock StartActions holds, so a query made during startup sees the
				// batch only after every action has started.
				lock (this.actionsLock)
				{
					return !this.actionObserver.ActionsRunning;
				}
			}
		}

		public InstallationSummary InstallationSummary
		{
			get
			{
				lock (this.actionsLock)
				{
					return this.actionObserver.InstallationSummary;
				}
			}
		}

		public ProgressTracker ProgressTracker
		{
			get
			{
				return this.progressTracker;
			}
		}

		public void StartActions(IList<InstallActionBase> actions)
		{
			// An empty list throws before locking; a null one throws from the Count access.
			if (actions.Count == 0)
			{
				throw new ArgumentException("At least one action is required to perform the operation.");
			}

			lock (this.actionsLock)
			{
				this.TrackAndStartActions(actions);
			}
		}

		public void CancelAllActions()
		{
			// Raised outside the lock, so handlers run even while a StartActions call still holds
			// it.
			this.RaiseCancelling();

			lock (this.actionsLock)
			{
				this.CancelActions();
			}
		}

		protected virtual void TrackAndStartActions(IList<InstallActionBase> actions)
		{
			foreach (var action in actions)
			{
				action.Initialize();
			}

			// Every action is initialized before these two calls, and no action starts until both
			// have the batch.
			this.actionObserver.Observe(actions);
			this.progressTracker.Track(actions);

			foreach (var action in actions)
			{
				action.Start();
				// The list only grows, so a later cancel reaches actions from every earlier batch.
				this.startedActions.Add(action);
			}
		}

		protected virtual void CancelActions()
		{
			foreach (var action in this.startedActions)
			{
				action.Cancel();
			}
		}

		private void RaiseCancelling()
		{
			if (this.Cancelling != null)
			{
				this.Cancelling(this, EventArgs.Empty);
			}
		}
	}
}
