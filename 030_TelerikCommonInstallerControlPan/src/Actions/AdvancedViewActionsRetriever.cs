/*
 * Builds the action list for the advanced view. It starts from the product's actions. When the
 * product is installed, it drops uninstall, uninstall-all and beta install actions. It then wraps
 * each remaining action in a ProductActionViewModel, with a highlight flag from a
 * HighlightActionChecker that was built over the full, unfiltered action set.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.ControlPanel.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Actions {
    internal class AdvancedViewActionsRetriever {
        private readonly IEnumerable<ProductAction> productActions;
        private readonly bool isProductInstalled;
        private readonly HighlightActionChecker highlightActionChecker;

        public AdvancedViewActionsRetriever(IEnumerable<ProductAction> productActions, bool isProductInstalled) {
            this.productActions = productActions;
            this.isProductInstalled = isProductInstalled;
            // The checker gets the unfiltered list, so an action hidden from this view can still
            // stop another action from being highlighted.
            highlightActionChecker = new HighlightActionChecker(productActions);
        }

        public IList<ProductActionViewModel> GetActions() {
            IEnumerable<ProductAction> supportedActions = productActions;
            if(isProductInstalled) {
                // Where keeps the original order of the actions; when the product is not
                // installed, every action passes through, including uninstall ones.
                supportedActions = productActions.Where(a => !(a is ProductUninstallAction) && 
                                                              !(a is ProductUninstallAllAction) && !IsInstallBetaAction(a));
            }

            // ToArray runs the lazy Where filter once, so later reads of the list do not filter
            // again or call IsHighlighted again.
            return supportedActions.Select(a => new ProductActionViewModel(a, highlightActionChecker.IsHighlighted(a))).ToArray();
        }

        private bool IsInstallBetaAction(ProductAction action) {
            return action is ProductInstallAction && action.Product.DevelopmentStage == DataModels.DevelopmentStage.Beta;
        }
    }
}
