/*
 * Decides whether an action is highlighted by checking which other action kinds exist in the same
 * set. Install is always highlighted. Buy and renew are highlighted only when no install action
 * exists. Update is highlighted only when there is no buy or renew action. Modify needs no update,
 * buy, renew or quick-start action. Quick-start needs no buy, renew or update action. Every other
 * kind is false. For example, with {Install, Buy, Modify}, only Install is highlighted: Buy loses
 * to Install, and Modify loses to Buy.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions.ProductActions;

namespace Telerik.CommonInstaller.ControlPanel.Actions {
    internal class HighlightActionChecker {
        private readonly IEnumerable<ProductAction> productActions;

        public HighlightActionChecker(IEnumerable<ProductAction> productActions) {
            this.productActions = productActions;
        }

        /// <summary>
        /// Each call scans the stored sequence again with Any, so a lazy source is enumerated once
        /// per check.
        /// </summary>
        public bool IsHighlighted(ProductAction action) {
            if(action is ProductInstallAction) {
                return true;
            }

            if(action is ProductBuyAction) {
                if(!productActions.Any(a => a is ProductInstallAction)) {
                    return true;
                }
            }

            if(action is ProductRenewAction) {
                if(!productActions.Any(a => a is ProductInstallAction)) {
                    return true;
                }
            }

            if(action is ProductUpdateAction) {
                if(!productActions.Any(a => a is ProductBuyAction || a is ProductRenewAction)) {
                    return true;
                }
            }

            if(action is ProductModifyAction) {
                if(!productActions.Any(a => a is ProductUpdateAction || a is ProductBuyAction || a is ProductRenewAction || a is ProductQuickStartLinkAction)) {
                    return true;
                }
            }

            if(action is ProductQuickStartLinkAction) {
                if(!productActions.Any(a => a is ProductBuyAction || a is ProductRenewAction || a is ProductUpdateAction)) {
                    return true;
                }
            }

            return false;
        }
    }
}
