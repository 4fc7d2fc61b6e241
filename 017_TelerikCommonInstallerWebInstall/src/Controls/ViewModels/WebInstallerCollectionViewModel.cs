/*
 * Builds the product-selection model from the base product list: it sorts the products by display
 * order, then sorts them into four groups and splits each group into two columns by taking items
 * in turn. The groups are required products not yet installed, installed products, suggested
 * products not yet installed, and other products not yet installed. A product counts as installed
 * when its state is RequiredForUpdate or Full. The constructor's order matters: sorting comes
 * first so every group keeps display order, and the show flags read column lists that must already
 * be set. Each product view model is built by the CreateProductViewModel override as a
 * WebInstallerProductViewModel that carries the dialog service.
 */
using System.Collections.Generic;
using System.Linq;

using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Controls.ViewModels
{
    public class WebInstallerCollectionViewModel : CollectionViewModel
    {
        private readonly IBlockingIssuesInfoDialogService blockingIssuesInfoDialogService;

        public WebInstallerCollectionViewModel(ProductCollection collection, IBlockingIssuesInfoDialogService blockingIssuesInfoDialogService) : base(collection)
        {
            this.blockingIssuesInfoDialogService = blockingIssuesInfoDialogService;

            // Must run before the Set* calls, because they copy Products into new lists, and
            // sorting afterwards would not reorder those copies.
            this.SortProductsByDisplayOrder();
            this.SetAboutToInstallProducts();
            this.SetAlreadyInstalledProducts();
            this.SetSuggestedProducts();
            this.SetOtherProducts();
            // Checking only the first column is enough, because SplitCollection puts index 0
            // there, so a group is empty exactly when its first column is.
            this.ShouldShowAboutToInstallProducts = this.AboutToInstallProductsFirstColumn.Count != 0;
            this.ShouldShowAlreadyInstalledProducts = this.AlreadyInstalledProductsFirstColumn.Count != 0;
            this.ShouldShowSuggestedProducts = this.SuggestedProductsFirstColumn.Count != 0;
            this.ShouldShowOtherProducts = this.OtherProductsFirstColumn.Count != 0;
            this.AreAllProductsSelectedAndNotInstalled = this.CheckAreAllProductsSelectedAndNotInstalled();
            this.UpdateProductsReadOnlyState();
        }

        public List<ProductViewModel> AboutToInstallProductsFirstColumn { get; private set; }

        public List<ProductViewModel> AboutToInstallProductsSecondColumn { get; private set; }

        /// <summary>
        /// True only when the group holds at least two products, since the second column gets the
        /// odd indices.
        /// </summary>
        public bool ShouldShowAboutToInstallDelimiter
        {
            get
            {
                return this.AboutToInstallProductsSecondColumn.Count != 0;
            }
        }

        public bool ShouldShowAboutToInstallProducts { get; private set; }

        public List<ProductViewModel> AlreadyInstalledProductsFirstColumn { get; private set; }

        public List<ProductViewModel> AlreadyInstalledProductsSecondColumn { get; private set; }

        public bool ShouldShowAlreadyInstalledProductsDelimiter
        {
            get
            {
                return this.AlreadyInstalledProductsSecondColumn.Count != 0;
            }
        }

        public bool ShouldShowAlreadyInstalledProducts { get; private set; }

        public List<ProductViewModel> SuggestedProductsFirstColumn { get; private set; }

        public List<ProductViewModel> SuggestedProductsSecondColumn { get; private set; }

        public bool ShouldShowSuggestedProductsDelimiter
        {
            get
            {
                return this.SuggestedProductsSecondColumn.Count != 0;
            }
        }

        public bool ShouldShowSuggestedProducts { get; private set; }

        public List<ProductViewModel> OtherProductsFirstColumn { get; private set; }

        public List<ProductViewModel> OtherProductsSecondColumn { get; private set; }

        public bool ShouldShowOtherProductsDelimiter
        {
            get
            {
                return this.OtherProductsSecondColumn.Count != 0;
            }
        }

        public bool ShouldShowOtherProducts { get; private set; }

        public bool AreAllProductsSelectedAndNotInstalled { get; private set; }

        /// <summary>
        /// Gives each product view model the dialog service so its blocking-issues command can open
        /// the dialog.
        /// </summary>
        protected override ProductViewModel CreateProductViewModel(ProductVersion productVersion)
        {
            return new WebInstallerProductViewModel(productVersion, this.blockingIssuesInfoDialogService);
        }

        private void SetAboutToInstallProducts()
        {
            // An installed required product is left out here and shows up in the installed group
            // instead.
            List<ProductViewModel> aboutToInstallProducts = this.Products
                .Where(p => !this.ProductIsInstalled(p))
                .Where((p) => p.Product.SelectionType == ProductType.Required)
                .ToList();

            // SplitCollection always returns exactly two lists, so indices 0 and 1 are always
            // valid, even for an empty group.
            List<List<ProductViewModel>> twoColumnedList = this.SplitCollection(aboutToInstallProducts);

            this.AboutToInstallProductsFirstColumn = twoColumnedList[0];
            this.AboutToInstallProductsSecondColumn = twoColumnedList[1];
        }

        private void SetAlreadyInstalledProducts()
        {
            // Takes installed products of any selection type, so this group never overlaps the
            // three not-installed groups.
            List<ProductViewModel> alreadyInstalledProducts = this.Products
                .Where((p) => this.ProductIsInstalled(p))
                .ToList();

            List<List<ProductViewModel>> twoColumnedList = this.SplitCollection(alreadyInstalledProducts);

            this.AlreadyInstalledProductsFirstColumn = twoColumnedList[0];
            this.AlreadyInstalledProductsSecondColumn = twoColumnedList[1];
        }

        private void SetSuggestedProducts()
        {
            List<ProductViewModel> suggestedProducts = this.Products
                .Where(p => !this.ProductIsInstalled(p))
                .Where((p) => p.Product.SelectionType == ProductType.Suggested)
                .ToList();

            List<List<ProductViewModel>> twoColumnedList = this.SplitCollection(suggestedProducts);

            this.SuggestedProductsFirstColumn = twoColumnedList[0];
            this.SuggestedProductsSecondColumn = twoColumnedList[1];
        }

        private void SetOtherProducts()
        {
            List<ProductViewModel> otherProducts = this.Products
                .Where(p => !this.ProductIsInstalled(p))
                .Where((p) => p.Product.SelectionType == ProductType.Other)
                .ToList();

            List<List<ProductViewModel>> twoColumnedList = this.SplitCollection(otherProducts);

            this.OtherProductsFirstColumn = twoColumnedList[0];
            this.OtherProductsSecondColumn = twoColumnedList[1];
        }

        /// <summary>
        /// This can be true only when no product is installed and every product is checked by
        /// default, and an empty Products list gives 0 == 0, which is true.
        /// </summary>
        private bool CheckAreAllProductsSelectedAndNotInstalled()
        {
            // Compares the count of uninstalled, checked-by-default products with the total count.
            // For example, with 3 products of which 2 qualify, 2 == 3 gives false.
            return this.Products
                .Where((p) => !this.ProductIsInstalled(p))
                .Where((p) => p.Product.IsCheckedByDefault)
                .Count() == this.Products.Count;
        }

        private void UpdateProductsReadOnlyState()
        {
            // For example, a single product in state Full becomes read-only, while a single
            // product in state RequiredForUpdate stays editable, and any list of two or more
            // products is left unchanged.
            if (this.Products.Count == 1 
                && this.Products[0].StateIndicator != StateIndicator.RequiredForUpdate)
            {
                this.Products[0].IsReadOnly = true;
            }
        }

        private bool ProductIsInstalled(ProductViewModel product)
        {
            return product.StateIndicator == StateIndicator.RequiredForUpdate
                    || product.StateIndicator == StateIndicator.Full;
        }

        /// <summary>
        /// Sends even indices to the first column and odd indices to the second, so five items a,
        /// b, c, d, e become [a, c, e] and [b, d], and the first column holds the extra item when
        /// the count is odd.
        /// </summary>
        private List<List<ProductViewModel>> SplitCollection(List<ProductViewModel> collection)
        {
            List<ProductViewModel> firstColumn = new List<ProductViewModel>();
            List<ProductViewModel> secondColumn = new List<ProductViewModel>();

            for (int i = 0; i < collection.Count; i++)
            {
                if (i % 2 == 0)
                {
                    firstColumn.Add(collection[i]);
                }
                else
                {
                    secondColumn.Add(collection[i]);
                }
            }

            return new List<List<ProductViewModel>>
                {
                    firstColumn,
                    secondColumn
                };
        }

        private void SortProductsByDisplayOrder()
        {
            // Sorts in ascending order, but List.Sort is not stable, so products with equal
            // DisplayOrder may end up in any relative order.
            this.Products.Sort((x, y) => x.DisplayOrder.CompareTo(y.DisplayOrder));
        }
    }
}
