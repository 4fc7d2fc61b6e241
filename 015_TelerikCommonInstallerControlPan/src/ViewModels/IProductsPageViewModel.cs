/*
 * Contract for the products page view model: bindable product view models, a family filter, and
 * queries for pending install actions and product selections.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.ControlPanel.Helpers;
using Telerik.CommonInstaller.DataAccess.Events;
using Telerik.CommonInstaller.Application.Actions;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    internal interface IProductsPageViewModel
    {
        ObservableCollection<ProductViewModel> Products { get; }

        ProductFamilyFilter SelectedProductFamilyFilter { get; set; }

        /// <summary>
        /// Unlike Refresh, takes a new list of control panel item models to rebuild from.
        /// </summary>
        void Reinitialize(IList<ControlPanelItemModel> products);

        void Refresh();

        IList<InstallActionBase> GetPendingActions();

        IEnumerable<ProductSelection> GetProductsSelections();
    }
}
