using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Actions.ProductActions
{
	/// <summary>
	/// Represents an action associated with a product.
	/// </summary>
	public class ProductAction
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ProductAction"/> class.
		/// </summary>
		/// <param name="product">The product.</param>
		public ProductAction(ProductVersion product)
		{
			Product = product;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the product this action is associated with
		/// </summary>
		/// <value>
		/// The product version info.
		/// </value>
		public virtual ProductVersion Product { get; set; }

		#endregion
	}
}
