/*
 * Picks a product tile template from the state of a ProductViewModel. NPM products get their own
 * template first. Otherwise, tiles without blocking issues get the default template and the rest
 * get the blocked one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Telerik.CommonInstaller.ControlPanel.ViewModels;


namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    /// <summary>
    /// Determines which template to use on the products list.
    /// </summary>
    public class ProductTileTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BlockedTemplate { get; set; }
        
        public DataTemplate DefaultTemplate { get; set; }

        public DataTemplate NPMProductTemplate { get; set; }
             
        /// <summary>
        /// Design mode is checked before the null test, so the designer gets DefaultTemplate even
        /// for a null item. At run time, a null item or an item of another type throws.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (DesignerProperties.GetIsInDesignMode(container))
            {
                return DefaultTemplate;
            }

            if (item == null)
            {
                throw new ArgumentNullException();
            }

            if (!(item is ProductViewModel))
            {
                throw new ArgumentException();
            }
            
            var productViewModel = (ProductViewModel)item;

            // The NPM check comes first, so an NPM product that also has blocking issues still
            // gets NPMProductTemplate.
            if (productViewModel.IsNPMProduct)
            {
                return NPMProductTemplate;
            }

            if (productViewModel.HasBlockingIssues == false)
            {
                return DefaultTemplate;
            }

            return BlockedTemplate;
        }
    }
}
