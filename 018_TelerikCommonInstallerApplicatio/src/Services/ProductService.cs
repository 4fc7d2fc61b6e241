/*
 * Turns release data fetched through the runtime service client into product version models for
 * the web installer, the control panel product list and the control panel itself. The two
 * collection paths read the session's installer collection, fetch releases for its product codes,
 * filter them through the releases skipper, check each release's integrity and build
 * ProductVersions whose install packages come from the configuration service. Problems found along
 * the way, such as missing releases, files or user data, an unparsable package policy or a missing
 * activation email template, are reported as metrics instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.SystemWrappers.Helpers;

namespace Telerik.CommonInstaller.Application.Services
{
    public class ProductService : IProductService
    {
        public const string UserAuthenticatedMetricType = "UserAuthenticated";

        public const string MissingReleaseMetricType = "MissingRelease";

        public const string InvalidReleaseMetricType = "InvalidRelease";

        public const string InvalidInstallerConfigurationMetricType = "InvalidInstallerConfiguration";

        public const string InvalidPackagePolicyMetricType = "InvalidPackagePolicy";

        /// <summary>
        /// Reason sent with each missing-release report from the web installer path.
        /// </summary>
        private const string MissingReleaseReason = "MissingLatestRelease";

        private const string PackagePolicyKey = "PackagePolicy";

        /// <summary>
        /// Used when a product has no PackagePolicy entry or its entry fails to parse, and for the
        /// control panel product itself.
        /// </summary>
        private static readonly PackagePolicy DefaultPackagePolicy = PackagePolicy.InstallAll;

        /// <summary>
        /// A file carrying this tag may lack user data: its release is still rejected, but no
        /// invalid-release metric is sent. The match is exact and case-sensitive.
        /// </summary>
        private static readonly string NoMetadataTag = "nometadata";

        /// <summary>
        /// Installer metadata given as user data to releases of the products listed below, which
        /// otherwise carry no files; it lets them pass the integrity check and produce a package.
        /// </summary>
        private readonly string customUserDataContent = @"<Msi  Name=""Progress® Telerik® "" ProductCode=""00000000-0000-0000-0000-000000000000"" UpgradeCode=""00000000-0000-0000-0000-000000000000"" VersionString=""9999.9999.9999.9999""><Prerequisites></Prerequisites><InputFields></InputFields><AdditionalSoftware /><PostInstallActions /></Msi>";

		/// <summary>
		/// Matched exactly and case-sensitively by Contains in AddFilesToKnownReleasesWithoutFiles;
		/// these codes are also fetched as purchased downloads on the control panel path.
		/// </summary>
		private readonly string[] productsWithoutFiles = new string[] { "KENDOUIREACT", "KENDOUIANGULAR", "KENDOUIVUE" };

		/// <summary>
		/// Built on the first read of Instance; a ProductService created through the public
		/// constructor is a separate object.
		/// </summary>
		private static ProductService instance;

        private readonly RuntimeServiceClient runtimeServiceClient;

        private readonly ConfigurationInfoService productInfoService;

        private readonly SessionService sessionService;

        private readonly AuthenticationService authenticationService;

        private readonly IReleasesSkipper releasesSkipper;

        public ProductService(RuntimeServiceClient runtimeServiceClient, ConfigurationInfoService productInfoService, SessionService sessionService, AuthenticationService authenticationService, IReleasesSkipper releasesSkipper)
        {
            this.runtimeServiceClient = runtimeServiceClient;
            this.productInfoService = productInfoService;
            this.sessionService = sessionService;
            this.authenticationService = authenticationService;
            this.releasesSkipper = releasesSkipper;
        }

        public static ProductService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ProductService(
                        RuntimeServiceClient.Instance,
                        ConfigurationInfoService.Instance,
                        SessionService.Instance,
                        AuthenticationService.Instance,
                        new ReleasesSkipper(SessionService.Instance, new GuidParser()));
                }

                return instance;
            }
        }

        public ProductVersion GetControlPanel()
        {
            // Fixed id used for the control panel's version and its install packages.
            const int productId = 972;
            const string productName = "Progress Control Panel";
            const string productGroup = "UTILITIES";

            var releases = this.GetControlPanelLatestReleases();

            // Only the first release returned for the CP code is considered; if it fails the
            // integrity check, null is returned even when later releases would pass, and the check
            // reports why unless the file is tagged as having no metadata.
            if (releases.Length == 0 || !this.CheckReleaseIntegrity(releases[0]))
            {
                return null;
            }

            var release = releases[0];

            var additionalInfo = this.CreateProductInstallInfo(productId, release);
            var shortDescription = "Manage all of your products directly from your desktop";

            var info = new Dictionary<string, string>
                           {
                               { "ShortDescription", shortDescription }, 
                               { "ProductGroup", productGroup }
                           };

            var details = new ProductDetails("CP", productName, info);
            var productVersion = new ProductVersion(
                productId,
                details,
                false,
                ProductType.Standalone,
                release.ReleaseId,
                release.Version.Title,
                release.DevelopmentStage.ToDevelopmentStage(),
                release.ReleaseDate,
                release.DownloadType.ToString().GetApplicationLayerLicenseType(),
                additionalInfo,
                DefaultPackagePolicy);
            productVersion.EnsureInitialized();

            return productVersion;
        }

        /// <summary>
        /// Web installer path: only public downloads are fetched, so purchased releases never
        /// appear here.
        /// </summary>
        public virtual ProductCollection GetProductCollection(string productCollectionId)
        {
            // Get the product collection that this web installer was created for
            var product = this.sessionService.SessionInstallerCollection;

			var productCodes = product.Items.Select(p => p.ProductCode).ToArray();

            // Get the public releases of the products in the collection
            var availableReleases = this.runtimeServiceClient.GetPublicDownloads(productCodes);

			// Apply development stage filtering.
			var skippedVersions = this.releasesSkipper.SkipReleases(availableReleases);

            // Each product gets at most one version: the first matching release left after
            // skipping.
            var productVersions = GetProductVersionsForWebInstaller(product.Items, skippedVersions);

            // Only the first template is used; FirstOrDefault gives null on an empty list, which
            // triggers the report below.
            var activationEmailTemplate = product.ActivationEmailTemplates.FirstOrDefault();
            if (string.IsNullOrEmpty(activationEmailTemplate))
            {
                // The collection is still returned with a null or empty template; the id argument
                // is used only for this report.
                this.ReportInvalidInstallerConfiguration(productCollectionId);
            }

            return ProductCollection.Create(product.Name, activationEmailTemplate, product.AdditionalInfo, productVersions);
        }

        /// <summary>
        /// Control panel path: the final list merges public releases, purchased MSI releases and
        /// purchased releases of the file-less products, and ReleaseMerger decides how overlapping
        /// entries combine.
        /// </summary>
        public ProductCollection GetControlPanelProductCollection()
        {
			var product = this.sessionService.SessionInstallerCollection;

			var productCodes = product.Items.Select(p => p.ProductCode).ToArray();

			var publicAvailableReleases = this.runtimeServiceClient.GetPublicDownloads(productCodes);
			var accessibleMsiReleases = this.runtimeServiceClient.GetPurchasedMSIDownloads(productCodes);
			var mergedReleaseLists = ReleaseMerger.Merge(publicAvailableReleases, accessibleMsiReleases);

			var additionalAccessibleReleases = this.runtimeServiceClient.GetPurchasedDownloads(this.productsWithoutFiles);
			// Public releases take part in both merges, so this second list holds them alongside
			// the file-less products' purchased releases.
			var mergedReleaseListsWithAccessibleReleasesWithNoMetadata = ReleaseMerger.Merge(publicAvailableReleases, additionalAccessibleReleases);

			// Changes the release objects in this list in place before the final merge, so they
			// carry a file by the time the integrity check runs.
			this.AddFilesToKnownReleasesWithoutFiles(
				mergedReleaseListsWithAccessibleReleasesWithNoMetadata);

			var availableReleases = ReleaseMerger.Merge(
				mergedReleaseLists, mergedReleaseListsWithAccessibleReleasesWithNoMetadata);

			var skippedVersions = this.releasesSkipper.SkipReleases(availableReleases);

			var productVersions = GetProductVersionsForControlPanel(product.Items, skippedVersions);

            // Control panel collections carry no activation email template, so none is checked or
            // reported.
            return ProductCollection.Create(product.Name, string.Empty, product.AdditionalInfo, productVersions);
        }

		private void AddFilesToKnownReleasesWithoutFiles(IEnumerable<Release> releases)
		{
			foreach (var release in releases)
			{
				if (this.productsWithoutFiles.Contains(release.ProductCode))
				{
					// Any existing files of a matching release are replaced by this one synthetic
					// file; its Id, Hash, Name and Size are left unset here when
					// CreateProductInstallInfo reads them.
					release.Files = new DownloadFile[1];
					release.Files[0] = new DownloadFile
					{
						UserData = this.customUserDataContent,
						UserDataType = "xml"
					};
				}
			}
		}

        private IList<ProductWithVersions> GetProductVersionsForWebInstaller(IEnumerable<Product> products, IEnumerable<Release> releases)
        {
            var productVersions = new List<ProductWithVersions>();

            foreach (var product in products)
            {
                // Matching ignores case; if several releases share the code, only the first in the
                // skipper's output is used.
                var release = releases.FirstOrDefault(r => string.Equals(r.ProductCode, product.ProductCode, StringComparison.InvariantCultureIgnoreCase));
                if ((release != null) && this.CheckReleaseIntegrity(release))
                {
                    var productVersion = CreateProductVersion(product, release);

                    var productDetails = new ProductDetails(product.ProductCode, product.Name, product.AdditionalInfo);
					var productVersionsForProduct = new ProductWithVersions(product.ProductCode, product.Name, productDetails, new List<ProductVersion> { productVersion });
                    productVersions.Add(productVersionsForProduct);
                }
                else if (release == null)
                {
                    this.ReportMissingRelease(product, MissingReleaseReason);
                }
            }

            return productVersions;
        }

        private IList<ProductWithVersions> GetProductVersionsForControlPanel(IEnumerable<Product> products, IEnumerable<Release> releases)
        {
            var productVersions = new List<ProductWithVersions>();

            foreach (var product in products)
            {
                var productVersionsForProduct = new List<ProductVersion>();

                // Beta versions come first, then general availability; releases in any other
                // development stage are left out of the control panel list.
                var betaProductVersions = this.GetProductVersions(product, releases, DevelopmentStage.Beta);
                var generalAvailabilityProductVersions = this.GetProductVersions(product, releases, DevelopmentStage.GeneralAvailability);

                productVersionsForProduct.AddRange(betaProductVersions);
                productVersionsForProduct.AddRange(generalAvailabilityProductVersions);

                // Products with no usable beta or general availability release are left out
                // without a missing-release report.
                if (productVersionsForProduct.Any())
                {
                    var productDetails = new ProductDetails(product.ProductCode, product.Name, product.AdditionalInfo);
                    var productWithVersions = new ProductWithVersions(product.ProductCode, product.Name, productDetails, productVersionsForProduct);
                    productVersions.Add(productWithVersions);
                }
            }

            return productVersions;
        }

        private IList<ProductVersion> GetProductVersions(Product product, IEnumerable<Release> releases, DevelopmentStage developmentStage)
        {
            // Filters by product code and by the stage's enum name, both ignoring case; the
            // integrity check runs last, so releases of other products or stages are never checked
            // or reported.
            var betaReleases = releases
                .Where(r => string.Equals(r.ProductCode, product.ProductCode, StringComparison.InvariantCultureIgnoreCase))
                .Where(r => string.Equals(r.DevelopmentStage, developmentStage.ToString(), StringComparison.InvariantCultureIgnoreCase))
                .Where(r =>this.CheckReleaseIntegrity(r));

            var productVersions = new List<ProductVersion>();

            foreach (var release in betaReleases)
            {
                var productVersion = CreateProductVersion(product, release);
                productVersions.Add(productVersion);
            }

            return productVersions;
        }

        private ProductVersion CreateProductVersion(Product product, Release release)
        {
            var productType = product.Type.ToProductTypes();
            var dataModelDevStage = release.DevelopmentStage.ToDevelopmentStage();
            var licenseType = release.DownloadType.ToString().GetApplicationLayerLicenseType();

            var productInstallInfo = this.CreateProductInstallInfo(product.ProductId, release);
            var productDetails = new ProductDetails(product.ProductCode, product.Name, product.AdditionalInfo);

            var packagePolicy = this.GetPackagePolicy(product);

            var productVersion = new ProductVersion(product.ProductId, productDetails, product.Selected, productType, release.ReleaseId, release.Version.Title, dataModelDevStage, release.ReleaseDate, licenseType, productInstallInfo, packagePolicy);
            productVersion.EnsureInitialized();

            return productVersion;
        }
        
        private PackagePolicy GetPackagePolicy(Product product)
        {
            var packagePolicy = DefaultPackagePolicy;

            // A missing key keeps the default silently; a value Enum.Parse rejects, for example
            // "installall" because matching is case-sensitive, keeps the default and is reported.
            // Numeric text is accepted by Enum.Parse as it stands.
            if (product.AdditionalInfo.ContainsKey(PackagePolicyKey))
            {
                try
                {
                    packagePolicy = (PackagePolicy)Enum.Parse(typeof(PackagePolicy), product.AdditionalInfo[PackagePolicyKey]);
                }
                catch
                {
                    this.ReportInvalidPackagePolicy(product);
                }
            }

            return packagePolicy;
        }
        
        private ProductInstallInfo CreateProductInstallInfo(int productId, Release release)
		{
			var packages = new List<IInstallPackage>();

			var installersInfo = productInfoService.InstallersInfo;
            var licenseType = release.DownloadType.ToString().ToDataLayerLicenseType();

            // One package per file, in file order; Files must be non-null, which the integrity
            // check done before each call ensures.
            foreach (var file in release.Files)
            {
                var downloadOptionFile = new DownloadOptionFile
                {
                    ProductId = productId,
                    FileId = file.Id,
                    Hash = file.Hash,
                    Name = file.Name,
                    ReleaseId = release.ReleaseId,
                    DownloadOptionId = release.DownloadOptionId
                };

                // The file's user data, including the synthetic metadata above, is turned into
                // installer information by the configuration service.
                var installerInfo = installersInfo.GetInstallerInfo(file.UserData);

				var downloadSourceInfo = installersInfo.GetTelerikWebsiteDownloadInfo(release.ProductCode, downloadOptionFile, licenseType, file.Size, file.Name);

				packages.Add(new BasicInstallPackage(installerInfo, downloadSourceInfo));
			}

			return new ProductInstallInfo(packages);
		}

        private void ReportInvalidInstallerConfiguration(string collectionCode)
        {
            var info = new Dictionary<string, object>
                           {
                               { "ConfigurationCode", collectionCode }, 
                               { "Reason", "MissingActivationEmailTemplate" }
                           };
            // The asynchronous report is not awaited, so building the collection continues without
            // waiting for it.
            this.runtimeServiceClient.ReportMetricsAsync(InvalidInstallerConfigurationMetricType, info);
        }

        private void ReportMissingRelease(Product product, string reason)
        {
            var info = new Dictionary<string, object>
                           {
                               { "Product", product.Name },
                               { "Reason", reason }
                           };
            this.runtimeServiceClient.ReportMetricsAsync(MissingReleaseMetricType, info);
        }

        private void ReportInvalidPackagePolicy(Product product)
        {
            var info = new Dictionary<string, object>
                           {
                               { "Product", product.Name }
                           };
            this.runtimeServiceClient.ReportMetricsAsync(InvalidPackagePolicyMetricType, info);
        }

        private bool CheckReleaseIntegrity(Release release)
        {
            // Null or empty Files fails the release and is always reported.
            if ((release.Files == null) || (release.Files.Length == 0))
            {
                this.ReportInvalidRelease(release, "MissingFiles");
                return false;
            }

            // Stops at the first file without user data, so a check sends at most one report; a
            // file tagged as having no metadata still fails the release, and only the report is
            // skipped. Tags must be non-null for such a file.
            foreach (var file in release.Files)
            {
                if (string.IsNullOrEmpty(file.UserData))
                {
                    if (!file.Tags.Any(t => t.Equals(NoMetadataTag)))
                    {
                        this.ReportInvalidRelease(release, "MissingFileUserData");
                    }

                    return false;
                }
            }

            return true;
        }

        private void ReportInvalidRelease(Release release, string reason)
        {
            // The whole Release object goes into the metric, not just its id.
            var info = new Dictionary<string, object>
                           {
                               { "Release", release },
                               { "Reason", reason }
                           };
            this.runtimeServiceClient.ReportMetricsAsync(InvalidReleaseMetricType, info);
        }

        private Release[] GetControlPanelLatestReleases()
        {
            // Control panel releases come only from public downloads, under the fixed CP code also
            // used as its ProductDetails code.
            var cpProductCodes = new[] { "CP" };
            return this.runtimeServiceClient.GetPublicDownloads(cpProductCodes);
        }
    }
}
