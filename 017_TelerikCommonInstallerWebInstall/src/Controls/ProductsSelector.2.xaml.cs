using Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.ViewModels;

using System.Windows.Data;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class ProductsSelector
    {
        public ProductsSelector()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Accepts only products whose Visible flag is set. Every item in the bound source must be
        /// a ProductViewModel, because a failed cast leaves product null and the next line throws.
        /// </summary>
        private void ProductsViewSource_Filter(object sender, FilterEventArgs e)
        {
            ProductViewModel product = e.Item as ProductViewModel;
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
