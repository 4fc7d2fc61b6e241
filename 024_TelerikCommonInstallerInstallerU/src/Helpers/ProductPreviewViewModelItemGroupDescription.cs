/*
 * Groups product preview items in a collection view by the kind of action each will perform,
 * returning a fixed label for each action type. Both uninstall action types share the Remove
 * group. An item of another type, or one whose action matches none of the checks, throws
 * InvalidOperationException, so every action type shown in previews must be handled here.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public class ProductPreviewViewModelItemGroupDescription : GroupDescription
    {
        public override object GroupNameFromItem(object item, int level, CultureInfo culture)
        {
            var productPreviewItemViewModel = item as ProductPreviewItemViewModel;

            if (productPreviewItemViewModel == null)
            {
                throw new InvalidOperationException("item must be of type" + typeof(ProductPreviewItemViewModel).ToString());
            }

            // The checks use is, so a subclass of one of these actions lands in the first group
            // that matches it.
            if (productPreviewItemViewModel.Action is InstallAction)
            {
                return "Install";
            }
            if (productPreviewItemViewModel.Action is UninstallAction || productPreviewItemViewModel.Action is UninstallAllAction)
            {
                return "Remove";
            }
            if (productPreviewItemViewModel.Action is RepairAction)
            {
                return "Repair";
            }
            if (productPreviewItemViewModel.Action is ModifyAction)
            {
                return "Change";
            }
            if (productPreviewItemViewModel.Action is UpdateAction)
            {
                return "Update";
            }

            // Reached by a null action or by any action type not listed above.
            throw new InvalidOperationException();
        }
    }
}
