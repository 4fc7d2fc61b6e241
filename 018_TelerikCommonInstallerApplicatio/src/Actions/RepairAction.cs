using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Exceptions;
using Telerik.CommonInstaller.Application.Helpers.OperationMetadata;

using Telerik.OperationFramework.Interfaces;

namespace Telerik.CommonInstaller.Application.Actions
{
	/// <summary>
	/// Represents repair action.
	/// </summary>
	public class RepairAction : InstallActionBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RepairAction"/> class.
		/// </summary>
		/// <param name="product">The product.</param>
		public RepairAction(ProductVersion product)
			: base(product)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the operation sequence cookie.
		/// </summary>
		/// <returns></returns>
		protected override IOperationSequenceCookie GetSequenceCookie()
		{
			return ProductInstaller.Instance.RepairProduct(Product);
		}

		#endregion
	}
}
