/*
 * Info pane view model for a password mismatch. It carries no data, so InfoPaneTemplateSelector
 * picks its template by type alone.
 */
namespace Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels
{
    public class PasswordMismatchInfoPaneViewModel : InfoPaneViewModelBase
    {
        public PasswordMismatchInfoPaneViewModel()
            : base()
        {
        }        
    }
}
