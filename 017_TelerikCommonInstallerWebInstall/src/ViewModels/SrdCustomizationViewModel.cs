/*
 * Builds the Srd section from the product previews. It finds the product whose Code equals the
 * reporting code and wraps the first SelectionField among its install fields in an
 * SrdSelectionViewModel, started with false. The section is visible exactly when such a field
 * exists. Without the product or the field, SrdSelectionViewModel stays null.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public class SrdCustomizationViewModel : ProductsCustomizationViewModel
    {
        private const string ReportingProductCode = "REPORTING";
        private readonly ProductVersion reportingProduct;

        public SrdCustomizationViewModel(IList<ProductPreviewViewModel> products, bool isExpanded) : base(products, isExpanded)
        {
            this.reportingProduct = GetReportingProduct(products);
            InitializeSrdSelectionViewModel();
        }

        public override bool ShouldShowCustomization
        {
            get
            {
                return this.SelectionField != null;
            }
        }

        public SrdSelectionViewModel SrdSelectionViewModel { get; private set; }

        public override string Title
        {
            get
            {
                return "Configure Standalone Report Designer";
            }
        }

        public override string ToolTipMessage
        {
            get
            {
                return "Click to show or hide Standalone Report Designer configuration options";
            }
        }

        /// <summary>
        /// Re-runs the lookup on every read instead of caching it. The constructor reads it twice,
        /// and each ShouldShowCustomization check reads it once more.
        /// </summary>
        private SelectionField SelectionField
        {
            get
            {
                if (reportingProduct == null)
                {
                    return null;
                }

                // Entries that are not SelectionField are dropped, and with none left the result
                // is null.
                return reportingProduct.InstallFields.Where(x => x is SelectionField)
                                                        .Select(x => x as SelectionField)
                                                        .FirstOrDefault();
            }
        }

        private ProductVersion GetReportingProduct(IList<ProductPreviewViewModel> products)
        {
            // SingleOrDefault throws InvalidOperationException when two products share the
            // reporting code. No match gives null.
            var reportingProductViewModel = products.SingleOrDefault(p => p.Code == ReportingProductCode);
            if (reportingProductViewModel != null)
            {
                return reportingProductViewModel.Action.Product;
            }

            return null;
        }

        private void InitializeSrdSelectionViewModel()
        {
            if (SelectionField != null)
            {
                this.SrdSelectionViewModel = new SrdSelectionViewModel(SelectionField, false);
            }
        }
    }
}
