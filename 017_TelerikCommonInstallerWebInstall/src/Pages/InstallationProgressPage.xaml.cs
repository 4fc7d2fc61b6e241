/*
 * The wizard's installation progress page; its view model drives the download and install
 * progress and the cancel button.
 */
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.WebInstaller.Pages
{
    public partial class InstallationProgressPage : NavigationPageBase
    {
        public InstallationProgressPage()
        {
            InitializeComponent();
        }
    }
}
