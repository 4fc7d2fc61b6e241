/*
 * Info pane view model holding the validation errors string, set once in the constructor and
 * read-only after that.
 */
namespace Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels
{
    public class ValidationErrorInfoPaneViewModel : InfoPaneViewModelBase
    {
        public ValidationErrorInfoPaneViewModel(string errors)
            : base()
        {
            Errors = errors;
        }

        public string Errors { get; private set; }
    }
}
