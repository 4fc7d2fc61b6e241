/*
 * Bundles a collection title, extra info and a read-only list of products with their install URLs,
 * built once by Create.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Telerik.CommonInstaller.Application.DataModel
{
	public class ProductCollection
	{
		private ProductCollection()
		{
		}

		public string Title { get; private set; }

		public IDictionary<string, string> AdditionalInfo { get; private set; }

		public virtual IList<ProductWithVersions> Products { get; private set; }

		public string ActivationEmailTemplate { get; private set; }

		public IDictionary<string, string> InstallUrls { get; private set; }

		public static ProductCollection Create(string name, string activationEmailTemplate, IDictionary<string, string> additionalInfo, IList<ProductWithVersions> products)
		{
			return new ProductCollection
				   {
					   Title = name,
					   ActivationEmailTemplate = activationEmailTemplate,
					   AdditionalInfo = additionalInfo,
					   Products = new ReadOnlyCollection<ProductWithVersions>(products),
					   InstallUrls = GetProductInstallUrls(products)
				   };
		}

		/// <summary>
		/// Maps "InstallUrl" plus the product code to the URL, so code "ABC" gives the key
		/// "InstallUrlABC". Products without a URL are skipped. Two products with the same code and
		/// a URL make ToDictionary throw ArgumentException.
		/// </summary>
		private static IDictionary<string, string> GetProductInstallUrls(IList<ProductWithVersions> products)
		{
			var returnValue = products
				.Select(x => x.Details)
				.Where(x => !string.IsNullOrEmpty(x.InstallUrl))
				.ToDictionary(x => "InstallUrl" + x.ProductCode, x => x.InstallUrl);
			return returnValue;
		}
	}
}
