using System;
using System.Collections.Generic;

using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.Application.Actions
{
	/// <summary>
	/// Observes product actions and creates a <see cref="InstallationSummary"/>.
	/// </summary>
	public class ActionObserver
	{
		#region Public Events

		/// <summary>
		/// Is called when all observed product actions have finished.
		/// </summary>
		public event EventHandler InstallationFinished;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ActionObserver"/> class.
		/// </summary>
		public ActionObserver()
		{
			InstallationSummary = new InstallationSummary();

			Actions = new List<InstallActionBase>();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether the observer has actions that are running.
		/// </summary>
		/// <value><c>true</c> if it has running actions; otherwise, <c>false</c>.</value>
		public bool ActionsRunning
		{
			get
			{
				lock (Actions)
					return Actions.Count > 0;
			}
		}

		/// <summary>
		/// Gets the summary of the actions product actions.
		/// </summary>
		/// <value>The summary.</value>
		public InstallationSummary InstallationSummary { get; private set; }

		#endregion

		#region Properties

		/// <summary>
		/// Gets the product actions.
		/// </summary>
		/// <value>The actions.</value>
		protected List<InstallActionBase> Actions { get; private set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Observes the specified actions.
		/// </summary>
		/// <param name="actions">The actions.</param>
		public virtual void Observe(IList<InstallActionBase> actions)
		{
			lock (Actions)
			{
				foreach (InstallActionBase action in actions)
				{
					if (CheckActionFinished(action))
					{
						// If action is already finished when it is started, then do not subscribe to its StateChanged event.

						InstallationSummary.Add(CreateActionSummary(action));
					}
					else
					{
						action.StateChanged += Action_StateChanged;

						Actions.Add(action);
					}
				}

				if (actions.Count > 0 && !ActionsRunning)
				{
					RaiseInstallationFinished();
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Handles the Action's State Changed event.
		/// </summary>
		private void Action_StateChanged(object sender, EventArgs args)
		{
			lock (Actions)
			{
				var action = sender as InstallActionBase;

				if (CheckActionFinished(action))
				{
					InstallationSummary.Add(CreateActionSummary(action));

					Actions.Remove(action);

					if (!ActionsRunning)
					{
						RaiseInstallationFinished();
					}
				}
			}
		}

		/// <summary>
		/// Checks if action is finished.
		/// </summary>
		protected bool CheckActionFinished(InstallActionBase action)
		{
			return action.ActionState == ActionState.Completed || action.ActionState == ActionState.Cancelled || action.ActionState == ActionState.Failed;
		}

		/// <summary>
		/// Creates an action summary based on the specified action.
		/// </summary>
		protected ActionSummary CreateActionSummary(InstallActionBase action)
		{
			if (!CheckActionFinished(action))
				throw new InvalidOperationException("Can not create summary when action is in progress.");

			var actionType = ActionSummary.ActionType.Other;
			if (action is InstallAction || action is UpdateAction)
				actionType = ActionSummary.ActionType.Install;
			else if (action is UninstallAction)
				actionType = ActionSummary.ActionType.Uninstall;

			if (action.ActionState == ActionState.Failed)
				return new ActionSummary(action.Product, FinishState.Failed, action.ErrorInfo, actionType);
			
			if (action.ActionState == ActionState.Cancelled)
				return new ActionSummary(action.Product, FinishState.Cancelled, action.ErrorInfo, actionType);

			return new ActionSummary(action.Product, FinishState.Successful, action.ErrorInfo, actionType);
		}

		/// <summary>
		/// Raises the InstallationFinished event.
		/// </summary>
		private void RaiseInstallationFinished()
		{
			if (InstallationFinished != null)
				InstallationFinished(this, EventArgs.Empty);
		}

		#endregion
	}
}
