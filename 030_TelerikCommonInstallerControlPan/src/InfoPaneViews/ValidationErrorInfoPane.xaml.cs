/*
 * WPF user control whose constructor only builds its layout from the XAML markup through
 * InitializeComponent; it holds no other logic.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.InfoPaneViews
{
    /// <summary>
    /// Interaction logic for ValidationErrorInfoPane
    /// </summary>
    public partial class ValidationErrorInfoPane : UserControl
    {
        public ValidationErrorInfoPane()
        {
            InitializeComponent();
        }
    }
}
