/*
 * Builds the list of action view models for the advanced view of one product. The constructor
 * stores the actions and the installed flag, and creates a HighlightActionChecker over the full,
 * unfiltered action list. GetActions then filters by install state and wraps each remaining action
 * with its highlight flag.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.ControlPanel.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Actions
{
    class AdvancedViewActionsRetriever
    {
        private readonly IEnumerable<ProductAction> productActions;
        private readonly bool isProductInstalled;
        private readonly HighlightActionChecker highlightActionChecker;

        public AdvancedViewActionsRetriever(IEnumerable<ProductAction> productActions, bool isProductInstalled)
        {
            this.productActions = productActions;
            this.isProductInstalled = isProductInstalled;
            this.highlightActionChecker = new HighlightActionChecker(productActions);
        }

        public IList<ProductActionViewModel> GetActions()
        {
            IEnumerable<ProductAction> filteredActions = this.productActions;

            if (this.isProductInstalled)
            {
                // For an installed product, this drops uninstall and uninstall-all actions, and
                // also install actions whose product is in the Beta stage. Otherwise every action
                // passes through, and the original order is kept.
                filteredActions = this.productActions.Where(a => !(a is ProductUninstallAction) &&
                                  !(a is ProductUninstallAllAction) && !IsInstallBetaAction(a));
            }

            return filteredActions.Select(a => new ProductActionViewModel(a, this.highlightActionChecker.IsHighlighted(a))).ToArray();
        }

        private bool IsInstallBetaAction(ProductAction action)
        {
            // Both conditions must hold, so an install action for a non-beta product is kept.
            return action is ProductInstallAction && action.Product.DevelopmentStage == DevelopmentStage.Beta;
        }
    }
}
