/*
 * Builds a product's descriptive data from a string dictionary of its details. Text values become
 * empty strings when their key is missing. Links are built with fixed titles, and external
 * references with empty URLs are dropped. The cross-promotion is null when there is no promotion
 * text. Display orders fall back to int.MaxValue and the npm flag to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.CommonInstaller.Application.DataModel
{
	public class ProductDetails
	{
		/// <summary>
		/// The largest int, used when a display order is missing or not numeric.
		/// </summary>
		private const int DefaultDisplayOrderValue = int.MaxValue;

		public ProductDetails(string productCode, string productName, Dictionary<string, string> productDetails)
		{
			this.ProductCode = productCode;
			this.Name = productName;
			this.ShortName = GetProductDetailsValue(productDetails, "ShortName");
			this.Description = GetProductDetailsValue(productDetails, "Description");
			this.ShortDescription = GetProductDetailsValue(productDetails, "ShortDescription");
			this.HomePageLink = GetProductDetailsValue(productDetails, "HomePageLink");
			this.SystemRequirementsLink = GetProductDetailsValue(productDetails, "SystemRequirementsLink");
			this.PurchaseLink = GetProductDetailsValue(productDetails, "PurchaseLink");
			this.ProductGroup = GetProductDetailsValue(productDetails, "ProductGroup");
			this.ImageFileName = GetProductDetailsValue(productDetails, "ImageFileName");
			this.BannerFileNames = GetProductDetailsValue(productDetails, "BannerFileNames");
			this.Note = GetProductDetailsValue(productDetails, "Note");
			// NoteLink is never null; a missing key gives a link with an empty URL.
			this.NoteLink = CreateLink(productDetails, "NoteLink", "Learn more");
			this.ProductFamily = GetProductDetailsValue(productDetails, "ProductFamily");
			this.ExternalReferences = GetExternalReferences(productDetails);
			// Null when PromotionText is missing or empty. ControlPanelItemModel checks for that
			// before reading the flyout.
			this.CrossPromotionalDescription = CreateCrossPromotion(productDetails);
			this.DisplayOrder = GetProductDisplayOrderValue(productDetails, "DisplayOrder");
			this.DisplayOrderCP = GetProductDisplayOrderValue(productDetails, "DisplayOrderCP");
			this.InstallUrl = GetProductDetailsValue(productDetails, "InstallUrl");
			this.IsNPMProduct = GetIsNPMProduct(productDetails);
			this.NPMProductUrl = GetProductDetailsValue(productDetails, "NPMProductUrl");
		}

		public virtual string ProductCode { get; private set; }

		public string Name { get; private set; }

		public string ShortName { get; private set; }

		public string Description { get; private set; }

		public string ShortDescription { get; private set; }

		public string HomePageLink { get; private set; }

		public string SystemRequirementsLink { get; private set; }

		public string PurchaseLink { get; private set; }

		public string ProductGroup { get; private set; }

		public virtual int DisplayOrder { get; private set; }

		public string ImageFileName { get; private set; }

		public string BannerFileNames { get; private set; }

		public string Note { get; private set; }

		public Link NoteLink { get; private set; }

		public virtual string ProductFamily { get; private set; }

		public Link[] ExternalReferences { get; private set; }

		public CrossPromotionalDescription CrossPromotionalDescription { get; private set; }

		public string InstallUrl { get; private set; }

		public bool IsNPMProduct { get; private set; }

		public string NPMProductUrl { get; private set; }

		public int DisplayOrderCP { get; private set; }

		/// <summary>
		/// A missing key gives string.Empty, never null. A key that is present returns its stored
		/// value unchanged.
		/// </summary>
		private static string GetProductDetailsValue(Dictionary<string, string> productDetails, string key)
		{
			string value;
			if (!productDetails.TryGetValue(key, out value))
			{
				value = string.Empty;
			}

			return value;
		}

		private static Link CreateLink(Dictionary<string, string> productDetails, string key, string title)
		{
			var value = GetProductDetailsValue(productDetails, key);

			return new Link { Title = title, Url = value };
		}

		private static Link[] GetExternalReferences(Dictionary<string, string> productDetails)
		{
			// Fixed order of reference links. Any whose key is missing or empty is dropped, so the
			// array may be empty but never null.
			return new List<Link>
					   {
							CreateLink(productDetails, "DocumentationLink", "Documentation"),
							CreateLink(productDetails, "BlogsLink", "Blogs"),
							CreateLink(productDetails, "ForumsLink", "Forums"),
							CreateLink(productDetails, "VideosLink", "Videos"),
							CreateLink(productDetails, "SupportLink", "Support"),
							CreateLink(productDetails, "DemosLink", "Demos"),
							CreateLink(productDetails, "ReleaseHistoryLink", "Release History"),
							CreateLink(productDetails, "FeaturesLink", "Features"),
					   }.Where(l => !string.IsNullOrEmpty(l.Url)).ToArray();
		}

		private static CrossPromotionalDescription CreateCrossPromotion(Dictionary<string, string> productDetails)
		{
			var text = GetProductDetailsValue(productDetails, "PromotionText");
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}

			// Title and link are read only once promotion text exists, and may still be empty.
			var title = GetProductDetailsValue(productDetails, "PromotionTitle");
			var link = CreateLink(productDetails, "PromotionLink", "Learn more");
			return new CrossPromotionalDescription(title, text, link);
		}

		private static int GetProductDisplayOrderValue(Dictionary<string, string> productDetails, string displayOrderKey)
		{
			var displayOrder = DefaultDisplayOrderValue;

			// A missing key yields an empty string, which Convert.ToInt32 rejects. The exception
			// is swallowed and int.MaxValue is kept. A value such as "3" gives 3.
			try
			{
				displayOrder = Convert.ToInt32(GetProductDetailsValue(productDetails, displayOrderKey));
			}
			catch
			{
			}

			return displayOrder;
		}

		private bool GetIsNPMProduct(Dictionary<string, string> productDetails)
		{
			var isNPMProduct = false;

			// TryParse accepts "true" or "false" in any letter case. A missing or other value
			// leaves false.
			bool.TryParse(GetProductDetailsValue(productDetails, "NPMProduct"), out isNPMProduct);

			return isNPMProduct;
		}
	}
}
