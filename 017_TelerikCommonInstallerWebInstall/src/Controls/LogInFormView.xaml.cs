/*
 * Code-behind that only loads the form's XAML-defined layout.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class LogInFormView : UserControl
    {
        public LogInFormView()
        {
            this.InitializeComponent();
        }
    }
}
