/*
 * Customization group for demo products that differs from its base only in its fixed title and
 * tooltip text; the products and expanded state pass straight to the base.
 */
namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    using System.Collections.Generic;

    public class DemosCustomizationViewModel : ProductsCustomizationViewModel
    {
        public DemosCustomizationViewModel(IList<ProductPreviewViewModel> products, bool isExpanded)
            : base(products, isExpanded)
        {
        }

        public override string Title
        {
            get
            {
                return "Install Demos";
            }
        }

        public override string ToolTipMessage
        {
            get
            {
                return "Click to show or hide demos features";
            }
        }
    }
}
