/*
 * Pairs a product family, fixed at construction, with two counts, products and updates, for a
 * filter list. Each count setter raises PropertyChanged under its own property name, and only when
 * the value really changes.
 */
using System.ComponentModel;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
	public class ProductFamilyFilter : INotifyPropertyChanged
	{
		private int productCount;

		private int updateCount;

		public ProductFamilyFilter(ProductFamily productFamily)
		{
			this.ProductFamily = productFamily;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public int ProductCount
		{
			get { return this.productCount; }
			set
			{
				if (this.productCount == value)
				{
					return;
				}

				this.productCount = value;
				// The string must match the property name exactly, or bound text will not refresh.
				this.RaisePropertyChanged("ProductCount");
			}
		}

		public int UpdateCount
		{
			get { return this.updateCount; }
			set
			{
				if (this.updateCount == value)
				{
					return;
				}

				this.updateCount = value;
				this.RaisePropertyChanged("UpdateCount");
			}
		}

		public ProductFamily ProductFamily { get; private set; }

		private void RaisePropertyChanged(string name)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
