/*
 * Chooses an info pane template from the runtime type of its view model. Null or any other type
 * yields null instead of an exception.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.ControlPanel.InfoPaneViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class InfoPaneTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PasswordMismatchInfoPaneTemplate { get; set; }

        public DataTemplate ValidationErrorInfoPaneTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return null;
            }

            // The check uses is, so a subclass of either view model gets the same template.
            if (item is PasswordMismatchInfoPaneViewModel)
            {
                return this.PasswordMismatchInfoPaneTemplate;
            }

            if (item is ValidationErrorInfoPaneViewModel)
            {
                return this.ValidationErrorInfoPaneTemplate;
            }

            return null;
        }
    }
}
