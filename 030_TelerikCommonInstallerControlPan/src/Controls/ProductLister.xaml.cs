/*
 * Code-behind for a panel that splits products into installed and not-yet-installed lists, showing
 * only the highlighted actions for each product. Three CollectionViewSource filter handlers decide
 * item by item which entries pass. In the designer every item passes, so previews are never empty.
 * Two properties pass caller-supplied content to the placeholder controls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Data;
using System.ComponentModel;
using Telerik.CommonInstaller.ControlPanel.ViewModels;


namespace Telerik.CommonInstaller.ControlPanel.Controls
{
    public partial class ProductLister : UserControl
    {
        public ProductLister()
        {
            this.InitializeComponent();
        }

        private void InstalledProductsFilter(object sender, FilterEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                e.Accepted = true;
                return;
            }

            // Null items and items that are not a ProductViewModel fall through to rejection.
            var product = e.Item as ProductViewModel;
            if (product != null && product.IsInstalled)
            {
                e.Accepted = true;
                return;
            }

            e.Accepted = false;
        }

        private void ProductsAvailabletoInstallFilter(object sender, FilterEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                e.Accepted = true;
                return;
            }

            var product = e.Item as ProductViewModel;
            // The exact complement of the installed filter, so each non-null product passes
            // exactly one of the two filters.
            if (product != null && !product.IsInstalled)
            {
                e.Accepted = true;
                return;
            }

            e.Accepted = false;
        }

        private void FilterProductActions(object sender, FilterEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                e.Accepted = true;
                return;
            }

            // Each item is an action; only those with Highlighted set pass, and anything else is
            // rejected.
            var product = e.Item as ProductActionViewModel;
            if (product != null && product.Highlighted)
            {
                e.Accepted = true;
                return;
            }

            e.Accepted = false;
        }

        /// <summary>
        /// Reads and writes the placeholder control's Content directly, so it shows whatever object
        /// the caller assigns.
        /// </summary>
        public object NoProductsInstalledPanelContent
        {
            get { return noInstalledProductsPanel.Content; }

            set { noInstalledProductsPanel.Content = value; }
        }

        public object NoProductsToInstallPanelContent
        {
            get { return noProductsAvailableForInstallPanel.Content; }

            set { noProductsAvailableForInstallPanel.Content = value; }
        }

    }
}
