/*
 * Creates info pane view models on request, keyed by the type argument. The parameterless getter
 * handles PasswordMismatchInfoPaneViewModel, and the getter taking a parameter handles
 * ValidationErrorInfoPaneViewModel. Each returns a new instance per call and throws
 * InvalidOperationException for any other T.
 */
using System;
using Telerik.CommonInstaller.ControlPanel.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels
{
    public class InfoPaneViewModelRepository
    {
        private readonly EventHandler<NavigationEventArgs> handleNavigationRequired;        

        public InfoPaneViewModelRepository(EventHandler<NavigationEventArgs> handleNavigationRequired)            
        {
            this.handleNavigationRequired = handleNavigationRequired;
        }

        /// <summary>
        /// The overloads do not overlap: asking this one for ValidationErrorInfoPaneViewModel
        /// throws, since that type is handled only by the overload that takes a parameter.
        /// </summary>
        public T GetInfoPaneViewModel<T>() where T : InfoPaneViewModelBase
        {
            if (typeof(T) == typeof(PasswordMismatchInfoPaneViewModel))
            {
                // The as T conversion cannot yield null here, because T was just checked to be
                // exactly this type.
                return new PasswordMismatchInfoPaneViewModel() as T;
            }

            throw new InvalidOperationException();
        }

        public T GetInfoPaneViewModel<T>(object parameter) where T : InfoPaneViewModelBase
        {
            if (typeof(T) == typeof(ValidationErrorInfoPaneViewModel))
            {
                var errors = parameter as string;
                // A null or non-string parameter throws ArgumentException. Any string, including
                // an empty one, becomes the pane's Errors text.
                if (!(parameter is string))
                {
                    throw new ArgumentException("Failed to create ValidationErrorInfoPane.", "validationSummary");
                }
                return new ValidationErrorInfoPaneViewModel(errors) as T;
            }

            throw new InvalidOperationException();
        }
    }
}
