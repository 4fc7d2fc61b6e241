using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Exceptions;
using Telerik.CommonInstaller.Application.Helpers.OperationMetadata;

using Telerik.OperationFramework.Interfaces;

namespace Telerik.CommonInstaller.Application.Actions
{
	/// <summary>
	/// Represents modify action.
	/// </summary>
	public class ModifyAction : InstallActionBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ModifyAction"/> class.
		/// </summary>
		/// <param name="product">The product.</param>
		public ModifyAction(ProductVersion product)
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
			return ProductInstaller.Instance.ModifyProduct(Product);
		}

		#endregion
	}
}
