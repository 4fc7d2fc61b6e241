/*
 * Picks the Visual Studio, by integration feature order, that has Telerik project templates
 * installed, and exposes a dialog wrapper for it. The constructor does all the work once. It keeps
 * the products whose MSI packages declare HasProjectTemplates, then walks the Visual Studio
 * integration global features from the highest Order down. For each feature with an installed
 * visible feature from those products, it asks VisualStudioPathRetriever for the executable path.
 * The first path that exists becomes the result; if none does,
 * GetLatestStudioWithTelerikProjectTemplates returns null.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using Telerik.CommonInstaller.Application.DataModel;
    using Telerik.CommonInstaller.Application.DataModel.Features;
    using Telerik.CommonInstaller.DataModels.Detection;
    using Telerik.CommonInstaller.SystemWrappers.FileSystem;

    public class VSProjectTemplateSelector
    {
        private const string HasProjectTemplatesKey = "HasProjectTemplates";
        private readonly IEnumerable<ProductVersion> products;
        private readonly IGlobalFeaturesRetriever globalFeaturesRetriever;
        private readonly IFileSystemOperator fileSystemOperator;
        private readonly VisualStudioPathRetriever visualStudioPathRetriever;
        /// <summary>
        /// Set at most once, in the constructor; it stays null when no studio qualifies.
        /// </summary>
        private VSProjectTemplateDialogWrapper latestSudioProjectTemplateDialogWrapper;

        public VSProjectTemplateSelector(IEnumerable<ProductVersion> products)
            : this(products, new GlobalFeaturesRetriever(), new FileSystemOperator(), new VisualStudioPathRetriever())
        {
        }

        /// <summary>
        /// The public constructor passes its default collaborators to this one.
        /// </summary>
        internal VSProjectTemplateSelector(IEnumerable<ProductVersion> products, IGlobalFeaturesRetriever globalFeaturesRetriever, IFileSystemOperator fileSystemOperator, 
            VisualStudioPathRetriever visualStudioPathRetriever)
        {
            this.products = products;
            this.globalFeaturesRetriever = globalFeaturesRetriever;
            this.fileSystemOperator = fileSystemOperator;
            this.visualStudioPathRetriever = visualStudioPathRetriever;
            // Runs last because it reads all four fields assigned above.
            this.InitializeStudiosWithTelerikProjectTemplates();
        }

        public VSProjectTemplateDialogWrapper GetLatestStudioWithTelerikProjectTemplates()
        {
            return this.latestSudioProjectTemplateDialogWrapper;
        }

        private void InitializeStudiosWithTelerikProjectTemplates()
        {
            var productsWithTemplates = GetProductsWithProjectTemplates();

            // Descending Order combined with the early return means a higher-ordered feature wins
            // over a lower one even when both qualify.
            foreach (var sudioGlobalFeature in globalFeaturesRetriever.VisualStudioIntegrationGlobalFeatures.OrderByDescending(x => x.Order))
            {
                var installedProjectTemplateVisibleFeatures =
                    GetInstalledProjectTemplateVisibleFeatures(sudioGlobalFeature, productsWithTemplates);

                if (installedProjectTemplateVisibleFeatures.Any())
                {
                    DetectionInfoBase templateFeatureDetection = GetTemplateFeatureDetection(installedProjectTemplateVisibleFeatures);

                    var visualStudioPath = this.visualStudioPathRetriever.GetVisualStudioPath(sudioGlobalFeature, templateFeatureDetection);

                    // A path that is not reported as an existing file lets the loop move on to the
                    // next feature.
                    if (this.fileSystemOperator.FileExists(visualStudioPath))
                    {
                        this.latestSudioProjectTemplateDialogWrapper = new VSProjectTemplateDialogWrapper(visualStudioPath);

                        return;
                    }
                }
            }
        }

        private IEnumerable<ProductVersion> GetProductsWithProjectTemplates()
        {
            var productsWithTemplates = new List<ProductVersion>();

            foreach (var currentProduct in this.products)
            {
                if (this.CheckProductHasProjectTemplates(currentProduct))
                {
                    productsWithTemplates.Add(currentProduct);
                }
            }

            return productsWithTemplates;
        }

        private bool CheckProductHasProjectTemplates(ProductVersion product)
        {
            var hasTemplates = false;

            foreach (var installPackageInfo in
                product.InstallInfo.InstallPackages.Where(x => x.Installer is DataModels.Interfaces.IMsiInstallerInfo)
                                                    .Select(x => x.Installer as DataModels.Interfaces.IMsiInstallerInfo))
            {
                // Only text that parses as boolean true counts: "True" or "true" qualify, while
                // "yes" or "1" do not, and a failed parse sets hasTemplates to false.
                if (installPackageInfo.AdditionalParameters.ContainsKey(HasProjectTemplatesKey))
                {
                    bool.TryParse(installPackageInfo.AdditionalParameters[HasProjectTemplatesKey], out hasTemplates);
                }

                // The first package that declares templates ends the search.
                if (hasTemplates)
                {
                    break;
                }
            }

            return hasTemplates;
        }

        private IEnumerable<VisibleFeature> GetInstalledProjectTemplateVisibleFeatures(GlobalFeature globalFeature, IEnumerable<ProductVersion> productsWithTemplates)
        {
            // Collects the visible features of all template products that belong to this global
            // feature and are installed.
            return productsWithTemplates.SelectMany(p => p.VisibleFeatureSet.VisibleFeatures)
                                        .Where(f => f.GlobalFeatureId == globalFeature.Id && f.IsInstalled);
        }

        private DetectionInfoBase GetTemplateFeatureDetection(IEnumerable<VisibleFeature> installedProjectTemplateVisibleFeatures)
        {
            // Uses the required condition of the first Feature of the first matching visible
            // feature; an empty input gives null.
            return installedProjectTemplateVisibleFeatures.Select(f => f.Features.First().RequiredCondition).FirstOrDefault();
        }
    }
}
