using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions.ProductActions;

namespace Telerik.CommonInstaller.ControlPanel.Actions
{
    /// <summary>
    /// Each call checks the action's type against the visible action set, so the answer for one
    /// action depends on which other actions are present.
    /// </summary>
    internal class HighlightActionChecker
    {
        /// <summary>
        /// Enumerated again on every call, so a lazy sequence is re-evaluated each time.
        /// </summary>
        private readonly IEnumerable<ProductAction> productActions;

        public HighlightActionChecker(IEnumerable<ProductAction> productActions)
        {
            this.productActions = productActions;
        }

        /// <summary>
        /// Determines whether the action is a highlighted action.
        /// 1. Install is always highlighted
        /// 2. Buy/Renew are only highlighted if Install is not visible
        /// 3. Update is only highlighted if Buy/Renew are not visible
        /// 4. Modify is only highlighted if Update, Buy, Renew and Quick Start are not visible
        /// 5. Quick start is highlihgted if Buy, Renew and Update are not visible
        /// </summary>
        public bool IsHighlighted(ProductAction action)
        {
            // Install returns before any other check, so it is highlighted whatever else is
            // visible.
            if (action is ProductInstallAction)
            {
                return true;
            }

            // Falls through to false when Install is visible, since an action matches only one
            // type test here.
            if (action is ProductBuyAction)
            {
                if (!this.productActions.Any(a => a is ProductInstallAction))
                {
                    return true;
                }
            }

            if (action is ProductRenewAction)
            {
                if (!this.productActions.Any(a => a is ProductInstallAction))
                {
                    return true;
                }
            }

            if (action is ProductUpdateAction)
            {
                // Quick Start does not suppress Update, unlike Modify below.
                if (!this.productActions.Any(a => a is ProductBuyAction || a is ProductRenewAction))
                {
                    return true;
                }
            }

            if (action is ProductModifyAction)
            {
                // Modify is the weakest candidate: any Update, Buy, Renew or Quick Start action
                // hides its highlight.
                if (!this.productActions.Any(a => a is ProductUpdateAction || a is ProductBuyAction || a is ProductRenewAction || a is ProductQuickStartLinkAction))
                {
                    return true;
                }
            }

            if (action is ProductQuickStartLinkAction)
            {
                if (!this.productActions.Any(a => a is ProductBuyAction || a is ProductRenewAction || a is ProductUpdateAction))
                {
                    return true;
                }
            }

            // Actions of types not listed above are never highlighted.
            return false;
        }
    }
}
