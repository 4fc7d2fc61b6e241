/*
 * Code-behind for a product list whose collection-view filter accepts exactly the items whose
 * Visible flag is true.
 */
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class ProductsSelector : UserControl
    {
        public ProductsSelector()
        {
            this.InitializeComponent();
        }

        private void ProductsViewSource_Filter(object sender, FilterEventArgs e)
        {
            // The cast gives null for anything other than a ProductViewModel, so the source must
            // hold only those items.
            var product = e.Item as ProductViewModel;
            if (product.Visible)
            {
                e.Accepted = true;
            }
            else
            {
                e.Accepted = false;
            }
        }
    }
}
