/*
 * Filters products by install state. Installed products show unless HideInstalledProducts is set,
 * and absent ones show unless HideAbsentProducts is set. An item that is not a ProductViewModel is
 * never shown.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Telerik.CommonInstaller.ControlPanel.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
	public class ProductCollectionViewSource : CollectionViewSource
	{
		public ProductCollectionViewSource()
		{
			this.Filter += this.ProductCollectionViewSource_Filter;
		}

		public bool HideInstalledProducts
		{
			get;
			set;
		}

		public bool HideAbsentProducts
		{
			get;
			set;
		}

		public int ProductsCount
		{
			// Enumerates the filtered view on every read, so the cost grows with the number of
			// visible items.
			get { return this.View.Cast<object>().Count(); }
		}

        public bool IsEmpty
        {
            get { return this.ProductsCount == 0; }
        }

		private void ProductCollectionViewSource_Filter(object sender, FilterEventArgs e)
		{
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                e.Accepted = true;
                return;
            }

			ProductViewModel viewModel = e.Item as ProductViewModel;
			if (viewModel != null)
			{
				// && binds tighter than ||, so each install state is tested against its own flag.
				// With both flags set, every product is hidden.
				if (viewModel.IsInstalled && !this.HideInstalledProducts || !viewModel.IsInstalled && !this.HideAbsentProducts)
				{
					e.Accepted = true;
					return;
				}
			}

			e.Accepted = false;
		}
	}
}
