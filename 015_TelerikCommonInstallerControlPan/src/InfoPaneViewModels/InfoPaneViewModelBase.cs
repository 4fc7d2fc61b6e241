/*
 * Common base type for info pane view models. It adds nothing to ViewModelBase and serves as the
 * type constraint for the repository's generic getters.
 */
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels
{
    public class InfoPaneViewModelBase : ViewModelBase
    {
        public InfoPaneViewModelBase()
            : base()
        {
        }
    }   
}
