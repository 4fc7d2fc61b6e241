/*
 * Picks a dialog button's data template from the button's DialogOption. There is one settable
 * template per option, usually assigned in markup. Any item other than a DialogButton is rejected
 * with an exception rather than given a default template.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Helpers;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class ButtonTemplateSelector : DataTemplateSelector
	{
		public DataTemplate OKButtonTemplate
		{
			get;
			set;
		}

		public DataTemplate ProceedButtonTemplate
		{
			get;
			set;
		}

		public DataTemplate CancelButtonTemplate
		{
			get;
			set;
		}

		public DataTemplate CloseButtonTemplate
		{
			get;
			set;
		}

		public DataTemplate RetryButtonTemplate
		{
			get;
			set;
		}

		public DataTemplate YesButtonTemplate
		{
			get;
			set;
		}

		public DataTemplate NoButtonTemplate
		{
			get;
			set;
		}

		public DataTemplate AbortButtonTemplate
		{
			get;
			set;
		}

		public DataTemplate IgnoreButtonTemplate
		{
			get;
			set;
		}

        public DataTemplate NoneButtonTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
            // Null is rejected before the design-mode check, so the designer also throws on a null
            // item.
            if (item == null)
            {
                throw new ArgumentNullException();
            }

            // In the designer any non-null item gets the OK template, so design-time data need not
            // be a DialogButton.
            if (DesignerProperties.GetIsInDesignMode(container))
            {
                return this.OKButtonTemplate;
            }

            // Unlike the info pane and product action selectors, a wrong item type throws here
            // instead of returning null.
            if (!(item is DialogButton))
			{
				throw new ArgumentException();
			}

			DialogButton dialogButton = (DialogButton)item;
			DialogOption dialogOption = dialogButton.DialogOption;
			// Each option returns its property as it stands. If that property was never set, null
			// is returned and WPF falls back to its default presentation.
			switch (dialogOption)
			{
				case DialogOption.OK:
					{
						return this.OKButtonTemplate;
					}
				case DialogOption.Proceed:
					{
						return this.ProceedButtonTemplate;
					}
				case DialogOption.Cancel:
					{
						return this.CancelButtonTemplate;
					}
				case DialogOption.Close:
					{
						return this.CloseButtonTemplate;
					}
				case DialogOption.Retry:
					{
						return this.RetryButtonTemplate;
					}
				case DialogOption.Yes:
					{
						return this.YesButtonTemplate;
					}
				case DialogOption.No:
					{
						return this.NoButtonTemplate;
					}
				case DialogOption.Abort:
					{
						return this.AbortButtonTemplate;
					}
				case DialogOption.Ignore:
					{
						return this.IgnoreButtonTemplate;
					}
                case DialogOption.None:
                    {
                        return this.NoneButtonTemplate;
                    }
			}
			// This is security for future changes or in case someone forget to change this method.
			throw new ArgumentException();
		}
	}
}
