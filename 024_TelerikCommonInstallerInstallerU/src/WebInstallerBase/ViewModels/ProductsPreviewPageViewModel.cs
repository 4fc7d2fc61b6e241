/*
 * Preview page view model that adds a label for the next step to the base preview and decides when
 * information about previous versions is shown.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.ViewModels
{
    public class ProductsPreviewPageViewModel : ProductsPreviewPageViewModelBase
    {
        public ProductsPreviewPageViewModel(IList<InstallActionBase> productActions, NavigationEventArgsBase previousStep, NavigationEventArgsBase nextStep, string nextStepLabel, IDictionary<string, string> additionalInfo)
            : base(productActions, previousStep, nextStep, additionalInfo)
        {
            this.NextStepLabel = nextStepLabel;
        }

        public string NextStepLabel { get; private set; }

        /// <summary>
        /// True only if some action is an InstallAction whose product can install parallel
        /// versions. A list with no InstallAction entries yields false.
        /// </summary>
        protected override bool GetShouldShowPreviousVersionsInformation()
        {
            return ProductActions.Where(x => x is InstallAction).Any(pa => pa.Product.CanInstallParallelVersions);
        }
    }
}
