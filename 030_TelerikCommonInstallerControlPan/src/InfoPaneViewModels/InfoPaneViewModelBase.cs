/*
 * Common base type for the info pane view models; it adds nothing to ViewModelBase.
 */
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels
{
    public class InfoPaneViewModelBase : ViewModelBase
    {
    }
}
