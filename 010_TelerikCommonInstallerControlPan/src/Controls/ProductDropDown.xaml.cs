/*
 * Expander whose templated border collapses the drop-down on any mouse-down over it, so clicking
 * the dim overlay closes it.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.CommonInstaller.ControlPanel.Styles2.Controls
{
	/// <summary>
	/// Interaction logic for ProductDropDown.xaml
	/// </summary>
	public partial class ProductDropDown : Expander
	{
		public ProductDropDown()
		{
			this.InitializeComponent();
		}

		private void OnDimOverlayMouseDown(object sender, MouseButtonEventArgs e)
		{
			this.IsExpanded = false;
		}
	}
}
