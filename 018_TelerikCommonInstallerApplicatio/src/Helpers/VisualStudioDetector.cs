/*
 * Picks the newest Visual Studio with a Telerik project template installed, doing all the work
 * once in the constructor and caching the answer. First it keeps only products whose MSI packages
 * declare HasProjectTemplates as true. Then it walks the Visual Studio integration features from
 * highest Order down, and for the first feature with a matching installed product whose resolved
 * path exists on disk, it wraps that path. GetLatestStudioWithTelerikProjectTemplates returns that
 * cached wrapper, which stays null if no feature qualified.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;

namespace Telerik.CommonInstaller.Application.Helpers
{
    /// <summary>
    /// Provides access to the latest Visual Studio detected 
    /// </summary>
    public class VisualStudioDetector
    {
        #region Public constructors

        /// <summary>
        /// Instantiates Visual Studio detector object
        /// </summary>
        /// <param name="products"> All products managed by installer </param>
        public VisualStudioDetector(IEnumerable<ProductVersion> products)
            : this(products, new GlobalFeaturesRetriever(), new FileSystemOperator(), new VisualStudioPathRetriever())
        {
        }

        internal VisualStudioDetector(
            IEnumerable<ProductVersion> products,
            IGlobalFeaturesRetriever globalFeaturesRetriever,
            IFileSystemOperator fileSystemOperator,
            VisualStudioPathRetriever visualStudioPathRetriever)
        {
            this.products = products;
            this.globalFeaturesRetriever = globalFeaturesRetriever;
            this.fileSystemOperator = fileSystemOperator;
            this.visualStudioPathRetriever = visualStudioPathRetriever;

            // Detection runs eagerly, so constructing the detector touches the global features,
            // the product data and the file system. All four dependencies must be assigned before
            // this call.
            this.InitializeStudiosWithTelerikProjectTemplates();
        }

        #endregion Public constructors

        #region Public methods
        
        /// <summary>
        /// Gets the latest Visual Studio with Telerik project templates
        /// </summary>
        /// <returns>The latest Visual Studio with the Telerik ProjectTemplates</returns>
        public VisualStudioWrapper GetLatestStudioWithTelerikProjectTemplates()
        {
            return this.latestStudioWithTelerikProjectTemplates;
        }
        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Initializes list of Visual studio wrappers with Telerik ProjectTemplates
        /// </summary>
        private void InitializeStudiosWithTelerikProjectTemplates()
        {
            IEnumerable<ProductVersion> productsWithProjectTemplates =
                this.GetProductsWithProjectTemplates();

            // Features are sorted descending by Order and materialized, so the one with the
            // largest Order is tried first. For example, Orders 15, 14 and 12 are tried in that
            // order, and the loop stops at the first hit.
            IEnumerable<GlobalFeature> orderedVsIntegrationFeatures =
                this.globalFeaturesRetriever.VisualStudioIntegrationGlobalFeatures.OrderByDescending(x => x.Order)
                    .ToList();

            foreach (var feature in orderedVsIntegrationFeatures)
            {
                // The query below is lazy and is evaluated inside this iteration; the copy keeps
                // its lambda bound to this iteration's feature.
                var localFeature = feature;
                var productsWithProjectTemplatesPerGlobalFeature =
                    productsWithProjectTemplates.Where(
                        p =>
                            p.VisibleFeatureSet.VisibleFeatures.Any(f => f.GlobalFeatureId == localFeature.Id && f.IsInstalled));

                // Count() evaluates the lazy query here, and it is evaluated again when passed to
                // the path retriever.
                if (productsWithProjectTemplatesPerGlobalFeature.Count() > 0)
                {
                    var vsPath = this.visualStudioPathRetriever.GetVisualStudioPath(feature,
                        productsWithProjectTemplatesPerGlobalFeature);

                    // A feature wins only if the path resolved for it names an existing file;
                    // otherwise the loop moves on to the next lower Order.
                    var fileExists = this.fileSystemOperator.FileExists(vsPath);
                    if (fileExists)
                    {
                        this.latestStudioWithTelerikProjectTemplates = new VisualStudioWrapper(vsPath);
                        break;
                    }
                }
            }
        }

        private IEnumerable<ProductVersion> GetProductsWithProjectTemplates()
        {
            var result = new List<ProductVersion>();

            foreach (var product in products)
            {
                var hasProjectTempaltes = this.CheckProductHasProjectTemplates(product);

                if (hasProjectTempaltes)
                {
                    result.Add(product);
                }
            }

            return result;
        }

        private bool CheckProductHasProjectTemplates(ProductVersion product)
        {
            bool result = false;
            // Non-MSI packages are skipped, since only MSI installer info carries
            // AdditionalParameters here.
            var installPackages =
                product.InstallInfo.InstallPackages
                    .Where(x => x.Installer is IMsiInstallerInfo)
                    .Select(x => x.Installer as IMsiInstallerInfo);
            
            foreach (var installer in installPackages)
            {
                if (installer.AdditionalParameters.ContainsKey(HasProjectTemplatesKey))
                {
                    // bool.TryParse ignores case, so "True" and "true" both count, while a value
                    // like "yes" fails and sets result to false. Because the loop stops at the
                    // first true, the answer is true if any MSI package declares it.
                    bool.TryParse(installer.AdditionalParameters[HasProjectTemplatesKey],
                        out result);
                }

                if (result)
                {
                    break;
                }
            }

            return result;
        }

        #endregion Private methods

        #region Private fields, constants, etc.

        /// <summary>
        /// This is the additional-parameter key whose value marks an MSI package as carrying
        /// project templates.
        /// </summary>
        private const string HasProjectTemplatesKey = "HasProjectTemplates";

        private readonly IEnumerable<ProductVersion> products;
        private readonly IGlobalFeaturesRetriever globalFeaturesRetriever;
        private readonly IFileSystemOperator fileSystemOperator;
        private readonly VisualStudioPathRetriever visualStudioPathRetriever;

        private VisualStudioWrapper latestStudioWithTelerikProjectTemplates;
        #endregion Private fields, constants, etc.
    }
}
