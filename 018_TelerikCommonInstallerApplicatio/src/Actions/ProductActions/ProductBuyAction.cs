/*
 * Opens a purchase page in the browser and then records that the buy action ran for the product.
 * The link is fixed at construction: the product's PurchaseLink, or the default purchase address
 * from TelerikWebsiteLinks when that is null or empty.
 */
using System;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.Application.Actions.ProductActions
{
    public class ProductBuyAction : ImmediateProductAction
    {
        private readonly string purchaseLink;
        private readonly IBrowserService browserService;
        private readonly IActionTracker actionTracker;

        /// <summary>
        /// Wires the shared BrowserService and a new ActionTracker; the three-argument overload
        /// accepts replacements.
        /// </summary>
        public ProductBuyAction(ProductVersion product)
            : this(product, BrowserService.Instance, new ActionTracker())
        {
        }

        public ProductBuyAction(ProductVersion product, IBrowserService browserService, IActionTracker actionTracker)
            : base(product)
        {
            this.browserService = browserService;
            this.actionTracker = actionTracker;
            this.purchaseLink = product.PurchaseLink;

            if (String.IsNullOrEmpty(this.purchaseLink))
            {
                this.purchaseLink = TelerikWebsiteLinks.Instance.DefaultPurchaseUri;
            }
        }

        public override void Execute()
        {
            // Any value TryOpenUrl returns is not checked, so tracking follows the attempt either
            // way.
            this.browserService.TryOpenUrl(this.purchaseLink);
            this.actionTracker.TrackActionExecutedAsync("ProductBuyAction", this.Product);
        }
    }
}
