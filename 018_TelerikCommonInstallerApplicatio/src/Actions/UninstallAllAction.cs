using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Exceptions;
using Telerik.CommonInstaller.Application.Helpers.OperationMetadata;

using Telerik.OperationFramework.Interfaces;

namespace Telerik.CommonInstaller.Application.Actions
{
	public class UninstallAllAction : InstallActionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UninstallAllAction"/> class.
		/// </summary>
		/// <param name="product">The product.</param>
		public UninstallAllAction(ProductVersion product)
			: base(product)
		{
		}

		/// <summary>
		/// Gets the operation sequence cookie.
		/// </summary>
		/// <returns></returns>
		protected override IOperationSequenceCookie GetSequenceCookie()
		{
            return ProductInstaller.Instance.UninstallAllProductVersions(Product);
		}
	}
}
