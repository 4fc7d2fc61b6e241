using System.Collections.Generic;
using System.Linq;

using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.Application.Actions
{
	/// <summary>
	/// Represents the summary of the observed Product Actions.
	/// </summary>
	public class InstallationSummary
	{
		#region Fields

		private readonly List<ActionSummary> actionSummaries;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="InstallationSummary"/> class.
		/// </summary>
		public InstallationSummary()
		{
			actionSummaries = new List<ActionSummary>();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the action summaries.
		/// </summary>
		/// <value>The action summaries.</value>
		public virtual List<ActionSummary> ActionSummaries
		{
			get { return actionSummaries; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds the specified action summary.
		/// </summary>
		/// <param name="actionSummary">The action summary.</param>
		public void Add(ActionSummary actionSummary)
		{
			actionSummaries.Add(actionSummary);
		}

		/// <summary>
		/// Gets the general finish state summarized from allActions.
		/// </summary>
		/// <returns></returns>
		public FinishState GetOverallFinishState()
		{
			if (actionSummaries.Where(s => s.FinishState == FinishState.Failed).Count() > 0)
			{
				return FinishState.Failed;
			}
			else if (actionSummaries.Where(s => s.FinishState == FinishState.Cancelled).Count() > 0
			         || actionSummaries.Count == 0)
			{
				// NOTE: If there are no actionSummaries then user has cancelled the operation before it could started.
				return FinishState.Cancelled;
			}

			return FinishState.Successful;
		}

		#endregion
	}
}
