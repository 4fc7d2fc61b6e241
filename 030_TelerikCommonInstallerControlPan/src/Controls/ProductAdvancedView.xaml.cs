/*
 * Code-behind for the product advanced view; the constructor only loads the control's XAML
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Telerik.CommonInstaller.ControlPanel.Controls
{
    /// <summary>
    /// Interaction logic for ProductAdvancedView.xaml
    /// </summary>
    public partial class ProductAdvancedView : UserControl
    {
        public ProductAdvancedView()
        {
            InitializeComponent();
        }
    }
}
