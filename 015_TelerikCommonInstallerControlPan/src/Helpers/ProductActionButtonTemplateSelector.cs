/*
 * Chooses the button template for a product action from the runtime type of the Action held by a
 * ProductActionViewModel. The templates are settable properties filled from XAML. SelectTemplate
 * tests the action against each known action class in a fixed order and returns the first match.
 * Anything it cannot place gets null instead of an exception: an item that is not the view model,
 * a null Action, or an unknown action type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.ControlPanel.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class ProductActionButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate InstallButtonTemplate { get; set; }

        public DataTemplate UpdateButtonTemplate { get; set; }

        public DataTemplate PurchaseButtonTemplate { get; set; }

        public DataTemplate RemoveButtonTemplate { get; set; }

        public DataTemplate RemoveAllButtonTemplate { get; set; }

        public DataTemplate RepairButtonTemplate { get; set; }

        public DataTemplate RenewButtonTemplate { get; set; }

        public DataTemplate ModifyButtonTemplate { get; set; }

        public DataTemplate UpdateTrialToDevButtonTemplate { get; set; }

        public DataTemplate QuickStartLinkButtonTemplate { get; set; }
       
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The designer check comes before the item is inspected, so design-time previews get
            // the install template even for null or sample items.
            if (DesignerProperties.GetIsInDesignMode(container))
            {
                return InstallButtonTemplate;
            }

            // The as cast yields null both for a null item and for any other type, so both cases
            // take the null return just below.
            var productAction = item as ProductActionViewModel;

            if (productAction == null)
            {
                return null;
            }
            
            // The is tests also match subclasses, so the order of these checks decides the
            // template when one listed action class derives from another. The first matching check
            // wins.
            if (productAction.Action is ProductInstallAction)
            {
                return InstallButtonTemplate;
            }

            if (productAction.Action is ProductUpdateAction)
            {
                return UpdateButtonTemplate;
            }

            if (productAction.Action is ProductTrialToDevUpdateAction)
            {
                return UpdateTrialToDevButtonTemplate;
            }

            if (productAction.Action is ProductUninstallAction)
            {
                return RemoveButtonTemplate;
            }

            if (productAction.Action is ProductUninstallAllAction)
            {
                return RemoveAllButtonTemplate;
            }

            if (productAction.Action is ProductBuyAction)
            {
                return PurchaseButtonTemplate;
            }

            if (productAction.Action is ProductRenewAction)
            {
                return RenewButtonTemplate;
            }            

            if (productAction.Action is ProductRepairAction)
            {
                return RepairButtonTemplate;
            }

            if (productAction.Action is ProductModifyAction)
            {
                return ModifyButtonTemplate;
            }

            if (productAction.Action is ProductQuickStartLinkAction)
            {
                return QuickStartLinkButtonTemplate;
            }

            // A null Action fails every is test above and ends here too.
            return null;
        }
    }
}
