/*
 * Builds the report server options section from the product previews. It finds the product whose
 * Code equals the report server code and, if that product has any ReportServerConfigurationField
 * among its install fields, wraps the first one in a field view model seeded with the service
 * agent and app pool bitness modes. When the product or the field is missing, the field view model
 * stays null, and callers check for that. The section is visible only when the product exists and
 * the OS is 64-bit.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
using Telerik.CommonInstaller.SystemWrappers.OperatingSystem;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public class ReportServerCustomizationViewModel : ProductsCustomizationViewModel
    {
        private const string ReportServerProductCode = "REPSERVER";
        private readonly ProductVersion reportServerProduct;

        public ReportServerCustomizationViewModel(IList<ProductPreviewViewModel> products, BitnessMode serviceAgentMode, BitnessMode appPoolMode, bool isExpanded) : base(products, isExpanded)
        {
            this.reportServerProduct = GetReportServerProduct(products);
            InitializeReportServerFieldViewModel(serviceAgentMode, appPoolMode);
        }

        public override bool ShouldShowCustomization
        {
            get
            {
                // Visibility does not check the field view model, so the section can show for a
                // product that has no configuration field.
                return  this.reportServerProduct != null &&
                        PlatformArchitectureHelper.Is64Bit;
            }
        }

        public ReportServerConfigurationFieldViewModel ReportServerConfigurationFieldViewModel { get; private set; }

        public override string Title
        {
            get
            {
                return "Configure Report Server";
            }
        }

        public override string ToolTipMessage
        {
            get
            {
                return "Click to show or hide Report Server configuration options";
            }
        }

        private ProductVersion GetReportServerProduct(IList<ProductPreviewViewModel> products)
        {
            // SingleOrDefault throws InvalidOperationException if more than one product carries
            // the code. No match yields null.
            var reportServerProductViewModel = products.SingleOrDefault(p => p.Code == ReportServerProductCode);
            if (reportServerProductViewModel != null)
            {
                return reportServerProductViewModel.Action.Product;
            }

            return null;
        }

        private void InitializeReportServerFieldViewModel(BitnessMode serviceAgentMode, BitnessMode appPoolMode)
        {
            if (this.reportServerProduct != null)
            {
                // Only the first matching field is wrapped. Any further
                // ReportServerConfigurationField entries are ignored.
                var reportServerConfigurationFields = this.reportServerProduct.InstallFields.Where(x => x is ReportServerConfigurationField).Select(x => x as ReportServerConfigurationField);
                if (reportServerConfigurationFields.Count() > 0)
                {
                    this.ReportServerConfigurationFieldViewModel = new ReportServerConfigurationFieldViewModel(reportServerConfigurationFields.First(), serviceAgentMode, appPoolMode);
                }
            }
        }
    }
}
