/*
 * Splits the IDE integration products into a left and a right column, the left one taking the
 * extra product when the count is odd.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public class VisualStudioIntegrationCustomizationViewModel : ProductsCustomizationViewModel
    {
        private readonly int leftColumnProductsCount;

        public VisualStudioIntegrationCustomizationViewModel(IList<ProductPreviewViewModel> products, bool isExpanded) : base(products, isExpanded)
        {
            // The left count is the rounded-up half. Five products give (5 + 1) / 2 = 3 left and 2
            // right, four give 2 and 2, and none gives 0 and 0. It is fixed here, so a later
            // change to Products keeps the old split point.
            this.leftColumnProductsCount = (this.Products.Count + 1) / 2;
        }

        public override string Title
        {
            get
            {
                return "Visual Studio Integration";
            }
        }

        public override string ToolTipMessage
        {
            get
            {
                return "Click to show or hide Visual Studio integration features";
            }
        }

        public IList<ProductPreviewViewModel> LeftColumnProducts
        {
            get
            {
                // Each read builds a new list from Products. Together with the right column it
                // covers every product exactly once, in order.
                return this.Products.Take(this.leftColumnProductsCount).ToList();
            }
        }

        public IList<ProductPreviewViewModel> RightColumnProducts
        {
            get
            {
                return this.Products.Skip(this.leftColumnProductsCount).ToList();
            }
        }
    }
}
