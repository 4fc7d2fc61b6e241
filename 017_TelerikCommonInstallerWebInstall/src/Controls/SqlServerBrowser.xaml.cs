/*
 * Code-behind containing no logic; the constructor loads the XAML layout.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class SqlServerBrowser : UserControl
    {
        public SqlServerBrowser()
        {
            this.InitializeComponent();
        }
    }
}
