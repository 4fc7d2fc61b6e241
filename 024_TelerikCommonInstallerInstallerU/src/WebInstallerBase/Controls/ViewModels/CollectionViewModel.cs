/*
 * Wraps a product collection for the installer UI. It keeps the collection's title, and on the
 * first read of Products it builds one ProductViewModel per product from that product's latest
 * version. It forwards each item's IsCheckedChanged as SelectedProductsChanged. The HasAny flags
 * and HighlightedProduct are derived lazily from Products, and the flags are cached, so they show
 * item states as of their first read. GetNotBlockedSelectedProductActions turns the selected items
 * into install or modify actions through GetAction, which subclasses can override along with
 * CreateProductViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels
{
    public class CollectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing delegate for SelectedProductsChanged; the explicit add and remove accessors let
        /// RaiseSelectedProductsChanged invoke it directly.
        /// </summary>
        private EventHandler selectedProductsChangedHandler;
        private string name;
        private List<ProductViewModel> products;
        /// <summary>
        /// Source for the lazy build of Products. It is left null by the parameterless constructor,
        /// so with that constructor Products must be assigned before it is first read.
        /// </summary>
        private IList<ProductWithVersions> productWithVersions;
        private bool hasAnyMissingPrerequisites;
        /// <summary>
        /// Each Initialized flag records that its HasAny value has been computed. None is ever
        /// cleared, so later changes to item states or to the Products list do not update the
        /// cached answers.
        /// </summary>
        private bool hasAnyMissingPrerequisitesInitialized;
        private bool hasAnyFullyInstalledProducts;
        private bool hasAnyFullyInstalledProductsInitialized;
        private bool hasAnyPartiallyInstalledProducts;
        private bool hasAnyPartiallyInstalledProductsInitialized;
        private bool hasAnyNotInstalledProducts;
        private bool hasAnyNotInstalledProductsInitialized;
        private ProductViewModel highlightedProduct;

        public CollectionViewModel()
        {
        }

        public CollectionViewModel(ProductCollection collection)
        {
            this.Name = collection.Title;
            this.productWithVersions = collection.Products;
        }

        public event EventHandler SelectedProductsChanged
        {
            add => this.selectedProductsChangedHandler += value;
            remove => this.selectedProductsChangedHandler -= value;
        }

        public List<ProductViewModel> Products
        {
            get
            {
                // The list is built on the first read and assigned through the setter, so a get
                // can raise PropertyChanged for Products.
                if (this.products == null)
                {
                    this.Products = this.CreateCompositeItemViewModels(this.productWithVersions);
                }

                return this.products;
            }

            set
            {
                // This is a reference comparison, so assigning the same list does nothing. A new
                // list replaces the items but keeps the cached HasAny flags and any highlighted
                // product already found.
                if (this.products != value)
                {
                    this.products = value;
                    this.RaisePropertyChanged("Products");
                }
            }
        }

        public string Name
        {
            get => this.name;

            set
            {
                if (this.name != value)
                {
                    this.name = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }

        public ProductViewModel HighlightedProduct
        {
            get
            {
                // A null result is not cached: when no Parent product exists, every read scans
                // Products again.
                if (this.highlightedProduct == null)
                {
                    this.HighlightedProduct = this.GetHighlightedProduct();
                }

                return this.highlightedProduct;
            }

            set
            {
                if (this.highlightedProduct == value)
                {
                    return;
                }

                this.highlightedProduct = value;
                this.RaisePropertyChanged("HighlightedProduct");
            }
        }

        public bool HasAnyNotInstalledProducts
        {
            get
            {
                // The first read computes the value from Products and sets the flag; every later
                // read returns the stored value. The other three HasAny properties follow the same
                // pattern.
                if (!this.hasAnyNotInstalledProductsInitialized)
                {
                    this.HasAnyNotInstalledProducts = this.GetHasAnyNotInstalled(this.Products);
                    this.hasAnyNotInstalledProductsInitialized = true;
                }

                return this.hasAnyNotInstalledProducts;
            }

            private set => this.hasAnyNotInstalledProducts = value;
        }

        public bool HasAnyMissingPrerequisites
        {
            get
            {
                if (!this.hasAnyMissingPrerequisitesInitialized)
                {
                    this.HasAnyMissingPrerequisites = this.GetHasAnyMissingPrerequisites(this.Products);
                    this.hasAnyMissingPrerequisitesInitialized = true;
                }

                return this.hasAnyMissingPrerequisites;
            }

            private set => this.hasAnyMissingPrerequisites = value;
        }

        public bool HasAnyFullyInstalledProducts
        {
            get
            {
                if (!this.hasAnyFullyInstalledProductsInitialized)
                {
                    this.HasAnyFullyInstalledProducts = this.GetHasAnyFullyInstalled(this.Products);
                    this.hasAnyFullyInstalledProductsInitialized = true;
                }

                return this.hasAnyFullyInstalledProducts;
            }

            private set => this.hasAnyFullyInstalledProducts = value;
        }

        public bool HasAnyPartiallyInstalledProducts
        {
            get
            {
                if (!this.hasAnyPartiallyInstalledProductsInitialized)
                {
                    this.HasAnyPartiallyInstalledProducts = this.GetHasAnyPartiallyInstalled(this.Products);
                    this.hasAnyPartiallyInstalledProductsInitialized = true;
                }

                return this.hasAnyPartiallyInstalledProducts;
            }

            private set => this.hasAnyPartiallyInstalledProducts = value;
        }

        /// <summary>
        /// Yields the items whose ShouldInstall is true. As an iterator, it reads those flags when
        /// the result is enumerated, not when the method is called.
        /// </summary>
        public virtual IEnumerable<ProductViewModel> GetNotBlockedSelectedProducts()
        {
            foreach (ProductViewModel p in this.Products)
            {
                if (p.ShouldInstall)
                {
                    yield return p;
                }
            }
        }

        public IEnumerable<ProductViewModel> GetBlockedProducts()
        {
            foreach (ProductViewModel p in this.Products)
            {
                if (p.HasInstallationBlockingIssues)
                {
                    yield return p;
                }
            }
        }

        /// <summary>
        /// Both full and partial installations count as installed here.
        /// </summary>
        public IEnumerable<ProductViewModel> GetInstalledProducts()
        {
            foreach (ProductViewModel p in this.Products)
            {
                if (p.Product.ProductInstallationState == ProductInstallationState.FullyInstalled ||
                    p.Product.ProductInstallationState == ProductInstallationState.PartiallyInstalled)
                {
                    yield return p;
                }
            }
        }

        /// <summary>
        /// Maps each selected item through the virtual GetAction, so overriding either method
        /// changes the resulting actions.
        /// </summary>
        public virtual IEnumerable<InstallActionBase> GetNotBlockedSelectedProductActions()
        {
            foreach (ProductViewModel p in this.GetNotBlockedSelectedProducts())
            {
                yield return this.GetAction(p);
            }
        }

        /// <summary>
        /// Partially installed products get a ModifyAction. Every other state, FullyInstalled
        /// included, falls through to an InstallAction.
        /// </summary>
        protected virtual InstallActionBase GetAction(ProductViewModel productViewModel)
        {
            if (productViewModel.Product.ProductInstallationState == ProductInstallationState.PartiallyInstalled)
            {
                return new ModifyAction(productViewModel.Product);
            }

            ////If not installed -> Install
            return new InstallAction(productViewModel.Product, false);
        }

        protected virtual ProductViewModel CreateProductViewModel(ProductVersion productVersion)
        {
            return new ProductViewModel(productVersion);
        }

        /// <summary>
        /// The four helpers test StateIndicator against Blocked, Full, Partial and None
        /// respectively; an empty list gives false for all four.
        /// </summary>
        private bool GetHasAnyMissingPrerequisites(List<ProductViewModel> products)
        {
            return products.Any(p => p.StateIndicator == StateIndicator.Blocked);
        }

        private bool GetHasAnyFullyInstalled(List<ProductViewModel> products)
        {
            return products.Any(p => p.StateIndicator == StateIndicator.Full);
        }

        private bool GetHasAnyPartiallyInstalled(List<ProductViewModel> products)
        {
            return products.Any(p => p.StateIndicator == StateIndicator.Partial);
        }

        private bool GetHasAnyNotInstalled(List<ProductViewModel> products)
        {
            return products.Any(p => p.StateIndicator == StateIndicator.None);
        }

        /// <summary>
        /// Only each product's LatestVersion is used. Each item's IsCheckedChanged gets a lambda
        /// that captures this collection, so checking or unchecking any item raises
        /// SelectedProductsChanged once.
        /// </summary>
        private List<ProductViewModel> CreateCompositeItemViewModels(IEnumerable<ProductWithVersions> products)
        {
            var viewModels = new List<ProductViewModel>();

            foreach (ProductWithVersions product in products)
            {
                var p = this.CreateProductViewModel(product.LatestVersion);

                p.IsCheckedChanged += (s, e) =>
                {
                    this.RaiseSelectedProductsChanged();
                };

                viewModels.Add(p);
            }

            return viewModels;
        }

        private ProductViewModel GetHighlightedProduct()
        {
            // Returns the first Parent product in list order, or null if there is none.
            return this.Products.FirstOrDefault(p => p.Product.SelectionType == ProductType.Parent);
        }

        private void RaiseSelectedProductsChanged()
        {
            // The delegate is null while nothing is subscribed, so it is checked before it is
            // invoked.
            if (this.selectedProductsChangedHandler != null)
            {
                this.selectedProductsChangedHandler(this, EventArgs.Empty);
            }
        }
    }
}
