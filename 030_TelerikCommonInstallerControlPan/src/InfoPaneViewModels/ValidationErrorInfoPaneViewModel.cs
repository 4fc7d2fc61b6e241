/*
 * Info pane view model that carries the validation error text, fixed at construction, for the
 * validation error template.
 */
namespace Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels
{
    public class ValidationErrorInfoPaneViewModel : InfoPaneViewModelBase
    {
        public ValidationErrorInfoPaneViewModel(string errors)
        {
            this.Errors = errors;
        }

        public string Errors { get; private set; }
    }
}
