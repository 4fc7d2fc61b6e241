/*
 * Picks the DataTemplate used to preview a product action from the runtime type of the item's
 * Action. Each of the six action kinds maps to its own template property, which XAML sets. Items
 * of any other view-model type are rejected with ArgumentException, and an action of none of the
 * listed kinds gets null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
	public class ActionPreviewTemplateSelector : DataTemplateSelector
	{
		public DataTemplate UpdateActionTemplate { get; set; }

		public DataTemplate InstallActionTemplate { get; set; }

		public DataTemplate RepairActionTemplate { get; set; }

		public DataTemplate UninstallActionTemplate { get; set; }

		public DataTemplate ModifyActionTemplate { get; set; }

		public DataTemplate UninstallAllActionTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var actionPreview = item as ProductPreviewItemViewModel;
			if(actionPreview == null)
			{
				throw new ArgumentException();
			}
			// Because `is` also matches derived types, the first test that succeeds decides, so
			// the order of these checks matters if action classes inherit from one another.
			if(actionPreview.Action is UpdateAction)
			{
				return this.UpdateActionTemplate;
			}
			if(actionPreview.Action is InstallAction)
			{
				return this.InstallActionTemplate;
			}
			if(actionPreview.Action is RepairAction)
			{
				return this.RepairActionTemplate;
			}
			if(actionPreview.Action is UninstallAction)
			{
				return this.UninstallActionTemplate;
			}
			if(actionPreview.Action is ModifyAction)
			{
				return this.ModifyActionTemplate;
			}
			if(actionPreview.Action is UninstallAllAction)
			{
				return this.UninstallAllActionTemplate;
			}

			return null;
		}
	}
}
