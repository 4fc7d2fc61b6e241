/*
 * Code-behind for an empty user control that only loads its markup.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.ControlPanel.Styles2
{
	public partial class MainControl : UserControl
	{
		public MainControl()
		{
			InitializeComponent();
		}
	}
}
