/*
 * Marker view model: its type alone selects the password mismatch pane template.
 */
namespace Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels
{
    public class PasswordMismatchInfoPaneViewModel : InfoPaneViewModelBase
    {
    }
}
