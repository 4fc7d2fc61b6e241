/*
 * Maps info pane view models to their XAML templates by runtime type. The password mismatch pane
 * and the validation error pane each get the template set on the matching property.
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

        /// <summary>
        /// Unlike the button selectors, this selector never throws. Null items and unknown types
        /// get null. Because it uses is tests, a subclass of either view model gets its parent's
        /// template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return null;
            }

            if (item is PasswordMismatchInfoPaneViewModel)
            {
                return PasswordMismatchInfoPaneTemplate;
            }

            if (item is ValidationErrorInfoPaneViewModel)
            {
                return ValidationErrorInfoPaneTemplate;
            }           

            return null;
        }
    }
}
