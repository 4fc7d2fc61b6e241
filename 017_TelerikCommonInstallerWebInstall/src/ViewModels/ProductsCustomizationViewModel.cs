/*
 * Base for a collapsible section that lists product previews, with derived classes supplying the
 * title and tooltip text.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    public abstract class ProductsCustomizationViewModel : ViewModelBase
    {
        bool isExpanded;

        public ProductsCustomizationViewModel(IList<ProductPreviewViewModel> products, bool isExpanded)
        {            
            this.Products = products;
            // Decided once at construction, so assigning Products later does not recompute it
            // unless a derived class sets or overrides it.
            this.ShouldShowCustomization = this.Products.Count > 0;
            // Set through the property; because the field starts false, passing true raises
            // PropertyChanged during construction.
            this.IsExpanded = isExpanded;
        }

        public IList<ProductPreviewViewModel> Products { get; protected set; }

        public virtual bool ShouldShowCustomization { get; protected set; }

        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }

            set
            {
                // Setting the same value returns early, so PropertyChanged fires only on a real
                // change.
                if (this.isExpanded == value)
                {
                    return;
                }

                this.isExpanded = value;
                this.RaisePropertyChanged(nameof(this.IsExpanded));
            }
        }

        public abstract string Title { get; }

        public abstract string ToolTipMessage { get; }
    }
}
