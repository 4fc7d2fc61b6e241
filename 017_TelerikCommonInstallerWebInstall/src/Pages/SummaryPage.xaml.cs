/*
 * Code-behind for the summary page; the constructor only calls InitializeComponent to build the
 * XAML content.
 */
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.WebInstaller.Pages
{
    public partial class SummaryPage : NavigationPageBase
    {
        public SummaryPage()
        {
            InitializeComponent();
        }
    }
}
