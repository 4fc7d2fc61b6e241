/*
 * Narrows a bound collection of product actions to those marked Highlighted. The filter is
 * attached once in the constructor and runs for each item whenever the view refreshes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Telerik.CommonInstaller.ControlPanel.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class HighlightedActionsViewSource : CollectionViewSource
    {
        public HighlightedActionsViewSource()
        {
            this.Filter += this.FilterProductActions;
        }

        private void FilterProductActions(object sender, FilterEventArgs e)
        {
            // In the designer every item is accepted, so sample data shows unfiltered.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                e.Accepted = true;
                return;
            }

            ProductActionViewModel actionViewModel = e.Item as ProductActionViewModel;
            if (actionViewModel != null && actionViewModel.Highlighted)
            {
                e.Accepted = true;
                return;
            }

            e.Accepted = false;
        }
    }
}
