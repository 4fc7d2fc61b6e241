using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.OperationFramework.Interfaces;

namespace Telerik.CommonInstaller.Application.Actions
{
	/// <summary>
	/// Represents install action.
	/// </summary>
	public class InstallAction : InstallActionBase
	{
        private readonly bool isTrialToDevUpdate;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallAction"/> class.
        /// </summary>
        /// <param name="product">The product.</param>
        public InstallAction(ProductVersion product, bool isTrialToDevUpdate = false)
            : base(product)
        {
            this.isTrialToDevUpdate = isTrialToDevUpdate;
        }
		/// <summary>
		/// Gets the operation sequence cookie.
		/// </summary>
		/// <returns></returns>
		protected override IOperationSequenceCookie GetSequenceCookie()
		{
            return ProductInstaller.Instance.InstallProduct(Product, isTrialToDevUpdate);
		}
	}
}
