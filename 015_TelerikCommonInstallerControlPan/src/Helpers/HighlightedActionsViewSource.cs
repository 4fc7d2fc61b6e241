/*
 * A CollectionViewSource that lets only highlighted product actions through. The constructor hooks
 * a Filter handler that accepts an item only when it is a ProductActionViewModel whose Highlighted
 * flag is true. In the designer the handler accepts everything.
 */
using System.Windows;
using System.ComponentModel;
using System.Windows.Data;
using Telerik.CommonInstaller.ControlPanel.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class HighlightedActionsViewSource : CollectionViewSource
    {
        public HighlightedActionsViewSource()
        {
            this.Filter += FilterProductActions;
        }

        private void FilterProductActions(object sender, FilterEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                e.Accepted = true;
                return;
            }

            // Items of any other type, and null items, turn into null here and are rejected below.
            var productAction = e.Item as ProductActionViewModel;
            if (productAction != null && productAction.Highlighted)
            {
                e.Accepted = true;
            }
            else
            {
                e.Accepted = false;
            }
        }
    }
}
