using System;
using Telerik.CommonInstaller.ControlPanel.Navigation;

namespace Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels
{
    /// <summary>
    /// The place where all the info pane view models are stored.
    /// </summary>
    public class InfoPaneViewModelRepository
    {
        private readonly EventHandler<NavigationEventArgs> handleNavigationRequired;

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoPaneViewModelRepository" /> class.
        /// </summary>
        public InfoPaneViewModelRepository(EventHandler<NavigationEventArgs> handleNavigationRequired)
        {
            this.handleNavigationRequired = handleNavigationRequired;
        }

        /// <summary>
        /// Gets an instance of an info pane view model of a specified type.
        /// </summary>
        /// <typeparam name="T"> The type of the info pane. </typeparam>
        /// <returns> An instance of an info pane. </returns>
        /// <exception cref="System.InvalidOperationException">Thrown if the specified info pane does not exist.</exception>
        public T GetInfoPaneViewModel<T>() where T : InfoPaneViewModelBase
        {
            if (typeof(T) == typeof(PasswordMismatchInfoPaneViewModel))
            {
                var infoPaneViewModel = new PasswordMismatchInfoPaneViewModel();
                return infoPaneViewModel as T;
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Gets an instance of an info pane view model of a specified type and arguments.
        /// </summary>
        /// <typeparam name="T"> The type of the info pane. </typeparam>
        /// <param name="parameter">The parameter.</param>
        /// <returns> An instance of an info pane. </returns>
        /// <exception cref="System.InvalidOperationException">Thrown if the specified info pane does not exist.</exception>
        public T GetInfoPaneViewModel<T>(object parameter) where T : InfoPaneViewModelBase
        {
            if (typeof(T) == typeof(ValidationErrorInfoPaneViewModel))
            {
                string validationSummary = parameter as string;
                if(validationSummary == null)
                {
                    throw new ArgumentException("Failed to create ValidationErrorInfoPane.", "validationSummary");
                }
                var infoPaneViewModel = new ValidationErrorInfoPaneViewModel(validationSummary);
                return infoPaneViewModel as T;
            }

            throw new InvalidOperationException();
        }
    }
}
