/*
 * Picks the WPF data template for a dialog button from the DialogOption carried by a DialogButton
 * item, so one items control can draw each option with its own look. The templates are plain
 * settable properties, normally assigned in XAML, and SelectTemplate reads them on every call. A
 * template property left unset makes the selector return null for buttons of that option.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class ButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OKButtonTemplate { get; set; }

        public DataTemplate ProceedButtonTemplate { get; set; }

        public DataTemplate CancelButtonTemplate { get; set; }

        public DataTemplate CloseButtonTemplate { get; set; }

        public DataTemplate RetryButtonTemplate { get; set; }

        public DataTemplate YesButtonTemplate { get; set; }

        public DataTemplate NoButtonTemplate { get; set; }

        public DataTemplate AbortButtonTemplate { get; set; }

        public DataTemplate IgnoreButtonTemplate { get; set; }

        public DataTemplate NoneButtonTemplate { get; set; }

        /// <summary>
        /// Order matters here. The null check runs before the designer check, so a null item throws
        /// even in design mode. A non-DialogButton item at design time still gets the OK template,
        /// because the type check comes after.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                throw new ArgumentNullException();
            }

            // In the designer there is no real button data, so the OK template serves as a preview
            // for every item.
            if (DesignerProperties.GetIsInDesignMode(container))
            {
                return OKButtonTemplate;
            }
            if (!(item is DialogButton))
            {
                throw new ArgumentException();
            }

            // Only the option value decides the template; no other property of the button is read.
            switch (((DialogButton)item).DialogOption)
            {
                case (DialogOption.OK):
                    return OKButtonTemplate;
                case (DialogOption.Proceed):
                    return ProceedButtonTemplate;
                case (DialogOption.Abort):
                    return AbortButtonTemplate;
                case (DialogOption.Cancel):
                    return CancelButtonTemplate;
                case (DialogOption.Close):
                    return CancelButtonTemplate;
                case (DialogOption.Retry):
                    return RetryButtonTemplate;
                case (DialogOption.Yes):
                    return YesButtonTemplate;
                case (DialogOption.No):
                    return NoButtonTemplate;
                case (DialogOption.Ignore):
                    return IgnoreButtonTemplate;
                case (DialogOption.None):
                    return NoneButtonTemplate;                
                // A DialogOption value not listed above, such as one cast from an unlisted
                // integer, throws instead of returning null.
                default:
                    throw new ArgumentException();
            }
        }
    }
}
