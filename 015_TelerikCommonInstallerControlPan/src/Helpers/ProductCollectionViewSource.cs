/*
 * Collection view source that hides product view models by install state. Items of any other type
 * are rejected, and every item is accepted in design mode. ProductsCount and IsEmpty count what
 * the filtered view currently shows.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Telerik.CommonInstaller.ControlPanel.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
	public class ProductCollectionViewSource : CollectionViewSource
	{
		public ProductCollectionViewSource() 
		{
			this.Filter += ProductCollectionViewSource_Filter;
		}
		public bool HideInstalledProducts { get; set; }
		public bool HideAbsentProducts { get; set; }

		public int ProductsCount
		{
			get
			{
				// Enumerates the filtered view on each call, so the count follows the current
				// filter.
				return this.View.Cast<object>().Count();
			}
		}

		public bool IsEmpty
		{
			get
			{
				return ProductsCount == 0;
			}
		}

		

		void ProductCollectionViewSource_Filter(object sender, FilterEventArgs e)
		{
			if (DesignerProperties.GetIsInDesignMode(this))
			{
				e.Accepted = true;
				return;
			}

			var product = e.Item as ProductViewModel;

			if (product == null)
			{
				e.Accepted = false;
				return;
			}

			// Example: an installed product with HideInstalledProducts true is rejected, and with
			// both flags false every product passes.
			if (product.IsInstalled && this.HideInstalledProducts ||
				!product.IsInstalled && this.HideAbsentProducts)
			{
				e.Accepted = false;
			}
			else
			{
				e.Accepted = true;
			}
		}
	}
}
