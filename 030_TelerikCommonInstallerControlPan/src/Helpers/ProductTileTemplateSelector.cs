/*
 * Chooses a product tile's template: products with blocking issues get BlockedTemplate, and all
 * others get DefaultTemplate.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.ControlPanel.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class ProductTileTemplateSelector : DataTemplateSelector
	{
		public DataTemplate BlockedTemplate
		{
			get;
			set;
		}

		public DataTemplate DefaultTemplate
		{
			get;
			set;
		}

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
            // The design-mode check runs before the null and type checks, so the designer never
            // throws here.
            if (DesignerProperties.GetIsInDesignMode(container))
            {
                return this.DefaultTemplate;
            }

            if (item == null)
			{
				throw new ArgumentNullException();
			}

			// Any item other than a ProductViewModel throws rather than falling back to the
			// default template.
			if (!(item is ProductViewModel))
			{
				throw new ArgumentException();
			}

			ProductViewModel viewModel = (ProductViewModel)item;
			if (!viewModel.HasBlockingIssues)
			{
				return this.DefaultTemplate;
			}
			
			return this.BlockedTemplate;
		}
	}
}
