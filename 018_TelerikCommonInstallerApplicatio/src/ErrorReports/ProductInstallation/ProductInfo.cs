/*
 * Holds a product's name, version and license as plain settable strings attached to an
 * installation error.
 */
namespace Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation
{
    public class ProductInfo
    {
        /// <summary>
        /// Version and license are left null when only a name is known.
        /// </summary>
        public ProductInfo(string productName) : this(productName, null, null)
        {
        }

        public ProductInfo(string productName, string productVersion, string productLicense)
        {
            ProductName = productName;
            ProductVersion = productVersion;
            ProductLicense = productLicense;
        }

        public string ProductName { get; set; }

        public string ProductVersion { get; set; }

        public string ProductLicense { get; set; }
    }
}
