/*
 * Builds banner settings from a ProductBanners.xml file under Resources, next to the executing
 * assembly. GetBannerInfo loads the document once. GetBanners then picks image files for the
 * requested product codes, and GetIterationIterval reads the interval from the root element. Any
 * failure while loading or reading falls back to a single embedded default image with an interval
 * of 20000.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.IO;
using Telerik.CommonInstaller.Logging;

namespace Telerik.CommonInstaller.InstallerUIBase.Banners
{
	public static class BannerRetriever
	{
        private static readonly string ProductBannersXmlSubPath = "Resources\\ProductBanners.xml";
		private const string DefaultBannerImageSource =  "/Telerik.CommonInstaller.InstallerUIBase;component/Images/DefaultBanner.jpg";
		/// <summary>
		/// Each file name from the XML is put into this pack URI, so banner images are looked up
		/// under Resources/ProductBanners beside the application.
		/// </summary>
		private static readonly string BannerImageSourceFormatString = "pack://siteoforigin:,,,/Resources/ProductBanners/{0}";
		private const string BannersXmlPathFormatString = "Banners xml path: {0}";
        private static readonly LoggingService logger = new LoggingService();

		private const int DefaultIterationInterval = 20000;

		public static BannerInfo GetBannerInfo(IList<string> productCodes)
		{
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
            string xmlFilePath = Path.Combine(path, ProductBannersXmlSubPath);
            try
            {
                var xdoc = XDocument.Load(xmlFilePath);
                var banners = GetBanners(xdoc, productCodes);
                var iterationInterval = GetIterationIterval(xdoc);

                return new BannerInfo(banners, iterationInterval);
            }
            catch (System.Exception ex)
            {
                // A missing file, a Product or Banner without the expected attribute, or a
                // non-numeric interval all throw and end up here. The path is logged before the
                // exception so the failing file can be found.
                logger.LogMessage(string.Format(BannersXmlPathFormatString, xmlFilePath));
                logger.LogError(ex.ToString());
                return GetDefaultBannerInfo();
            }
            
		}

		private static BannerInfo GetDefaultBannerInfo()
		{
			return new BannerInfo(new List<string>() {DefaultBannerImageSource}, DefaultIterationInterval);
		}

		/// <summary>
		/// Matches product codes ignoring case, follows the order of productCodes and skips file
		/// names already added. Example: codes A then B, where A lists x.jpg and y.jpg and B lists
		/// y.jpg, yields x.jpg then y.jpg.
		/// </summary>
		private static List<string> GetBanners(XDocument xdoc, IList<string> productCodes)
		{
			var banners = new List<string>();
			var filesAdded = new List<string>();
			foreach (var productCode in productCodes)
			{
				var productBanners = xdoc.Element("ProductBanners").Elements("Product")
					.Where(a => a.Attribute("ProductCode").Value.Equals(productCode, System.StringComparison.InvariantCultureIgnoreCase))
					.Elements("Banner");

				foreach (var productBanner in productBanners)
				{
					var fileName = productBanner.Attribute("FileName").Value;
					if (!filesAdded.Contains(fileName))
					{
						filesAdded.Add(fileName);
						banners.Add(string.Format(BannerImageSourceFormatString, fileName));
					}
				}
			}

			// With no match, including an empty productCodes, every distinct file name across all
			// products is used instead.
			if (banners.Count == 0)
			{
				var distinctFilenames = xdoc.Element("ProductBanners").Elements("Product").Elements("Banner").Select(e => e.Attribute("FileName").Value).Distinct();
				foreach (var distinctFilename in distinctFilenames)
				{
					banners.Add(string.Format(BannerImageSourceFormatString, distinctFilename));
				}
			}
			return banners;
		}

		private static int GetIterationIterval(XDocument xdoc)
		{
			var iterationIntervalStr = xdoc.Element("ProductBanners").Attribute("IterationIterval").Value;
			int iterationInterval = int.Parse(iterationIntervalStr);
			return iterationInterval;
		}
	}
}
