/*
 * Desktop-shortcut option group, collapsed by default, whose single ShouldCreateDesktopShortcuts
 * switch sets ShouldInstallDesktopShortcuts on every product it holds.
 */
namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    using System.Collections.Generic;

    public class DesktopShortcutsCustomizationViewModel : ProductsCustomizationViewModel
    {
        private bool shouldCreateDesktopShortcuts;

        public DesktopShortcutsCustomizationViewModel(IList<ProductPreviewViewModel> products)
            : base(products, false)
        {
            // The field starts false, so assigning true passes the change check and pushes true to
            // every product. For example, three products all start with
            // ShouldInstallDesktopShortcuts set to true.
            this.ShouldCreateDesktopShortcuts = true;
        }

        public bool ShouldCreateDesktopShortcuts
        {
            get
            {
                return this.shouldCreateDesktopShortcuts;
            }
            set
            {
                // Assigning the current value returns early, so no product flags are rewritten and
                // no change notification is raised.
                if (value != this.shouldCreateDesktopShortcuts)
                {
                    this.shouldCreateDesktopShortcuts = value;
                    this.SetFeaturesSelection(value);
                    this.RaisePropertyChanged("ShouldCreateDesktopShortcuts");
                }
            }
        }

        public override string Title
        {
            get
            {
                return "Create Desktop Shortcuts";
            }
        }

        public override string ToolTipMessage
        {
            get
            {
                return "Create desktop shortcuts for any applicable product";
            }
        }

        private void SetFeaturesSelection(bool selected)
        {
            foreach (var product in this.Products)
            {
                product.ShouldInstallDesktopShortcuts = selected;
            }
        }
    }
}
