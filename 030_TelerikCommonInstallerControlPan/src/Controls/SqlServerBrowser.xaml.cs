/*
 * Code-behind for the SQL Server browser control; the constructor only loads its XAML-defined
 * content, and no other logic lives here.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Controls
{
    /// <summary>
    /// Interaction logic for SqlServerBrowser.xaml
    /// </summary>
    public partial class SqlServerBrowser : UserControl
    {
        public SqlServerBrowser()
        {
            InitializeComponent();
        }
    }
}
