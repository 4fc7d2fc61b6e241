using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.Application.Actions
{
	/// <summary>
	/// Represents the summary of a product action.
	/// </summary>
	public class ActionSummary
	{
		#region Public Types
		public enum ActionType
		{
			Other,
			Install,
			Uninstall
		}
		#endregion
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ActionSummary"/> class.
		/// </summary>
		/// <param name="finishState">The state of the action after performing it.</param>
		/// <param name="errorInfo">Error that occurred during action.</param>
		public ActionSummary(IProductVersionInfo product, FinishState finishState, ProductInstallationErrorInfo errorInfo, ActionType actionType)
		{
			Product = product;

			FinishState = finishState;

			ErrorInfo = errorInfo;

			Type = actionType;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public ActionType Type { get; private set; }

		/// <summary>
		/// Gets the product, which version was changed by the action.
		/// </summary>
		public IProductVersionInfo Product { get; private set; }

		/// <summary>
		/// Gets the state of the action after performing it.
		/// </summary>
		public FinishState FinishState { get; private set; }

		/// <summary>
		/// Gets the error information that occurred during action.
		/// </summary>
		public ProductInstallationErrorInfo ErrorInfo { get; private set; }

		#endregion
	}
}
