/*
 * Chooses a product action button's template from the runtime type of the action held by its
 * ProductActionViewModel, with one settable template per kind of action. The checks run in a fixed
 * order and the first is-match wins, so a class derived from a listed type gets the template of
 * whichever type is tested first. Items that are not action view models, and actions of an
 * unlisted type, get null.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.ControlPanel.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class ProductActionButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate InstallButtonTemplate
        {
            get;
            set;
        }

        public DataTemplate UpdateButtonTemplate
        {
            get;
            set;
        }

        public DataTemplate PurchaseButtonTemplate
        {
            get;
            set;
        }

        public DataTemplate RemoveButtonTemplate
        {
            get;
            set;
        }

        public DataTemplate RemoveAllButtonTemplate
        {
            get;
            set;
        }

        public DataTemplate RepairButtonTemplate
        {
            get;
            set;
        }

        public DataTemplate RenewButtonTemplate
        {
            get;
            set;
        }

        public DataTemplate ModifyButtonTemplate
        {
            get;
            set;
        }

        public DataTemplate UpdateTrialToDevButtonTemplate
        {
            get;
            set;
        }

        public DataTemplate QuickStartLinkButtonTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // In the designer every item gets the install template, so design-time data needs no
            // real action.
            if (DesignerProperties.GetIsInDesignMode(container))
            {
                return this.InstallButtonTemplate;
            }

            // A null item or one of another type returns null here instead of throwing.
            ProductActionViewModel actionViewModel = item as ProductActionViewModel;
            if (actionViewModel == null)
            {
                return null;
            }

            // Order matters: a subclass of ProductInstallAction stops here, even if its own type
            // is tested further down.
            if (actionViewModel.Action is ProductInstallAction)
            {
                return this.InstallButtonTemplate;
            }

            if (actionViewModel.Action is ProductUpdateAction)
            {
                return this.UpdateButtonTemplate;
            }

            if (actionViewModel.Action is ProductTrialToDevUpdateAction)
            {
                return this.UpdateTrialToDevButtonTemplate;
            }

            if (actionViewModel.Action is ProductUninstallAction)
            {
                return this.RemoveButtonTemplate;
            }

            if (actionViewModel.Action is ProductUninstallAllAction)
            {
                return this.RemoveAllButtonTemplate;
            }

            // The choice rests only on the action's type; nothing about licence or install state
            // is read here.
            if (actionViewModel.Action is ProductBuyAction)
            {
                return this.PurchaseButtonTemplate;
            }

            if (actionViewModel.Action is ProductRenewAction)
            {
                return this.RenewButtonTemplate;
            }

            if (actionViewModel.Action is ProductRepairAction)
            {                 
                return RepairButtonTemplate;
            }

            if (actionViewModel.Action is ProductModifyAction)
            {
                return ModifyButtonTemplate;
            }

            if (actionViewModel.Action is ProductQuickStartLinkAction)
            {
                return QuickStartLinkButtonTemplate;
            }

            // Returning null leaves WPF to its default presentation for the action.
            return null;
        }
    }
}
