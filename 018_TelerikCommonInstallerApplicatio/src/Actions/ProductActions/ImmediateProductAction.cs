using System;

using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Actions.ProductActions
{
	/// <summary>
	/// Represents action, which can be executed immediately.
	/// </summary>
	public abstract class ImmediateProductAction : ProductAction
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ImmediateProductAction"/> class.
		/// </summary>
		/// <param name="product">The product.</param>
		public ImmediateProductAction(ProductVersion product)
			: base(product)
		{
		}
		#endregion

		#region Public Events

		/// <summary>
		/// Occurs when the action is executed.
		/// </summary>
		public event EventHandler Executed;

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether this instance can execute.
		/// </summary>
		/// <value>
		/// <c>True</c> if this instance can execute; otherwise, <c>false</c>.
		/// </value>
		public virtual bool CanExecute
		{
			get { return true; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Executes the action.
		/// </summary>
		public abstract void Execute();

		#endregion

		#region Methods

		/// <summary>
		/// Raises the executed event.
		/// </summary>
		protected void RaiseExecuted()
		{
			var evnt = Executed;
			if (evnt != null)
				evnt(this, new EventArgs());
		}

		#endregion
	}
}
