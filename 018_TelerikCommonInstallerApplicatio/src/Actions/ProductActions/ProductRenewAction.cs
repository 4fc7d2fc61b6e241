/*
 * Opens the product-renewal address from TelerikWebsiteLinks in the browser, then records the
 * renew action for the product. Unlike the buy action it uses no product-specific link, so every
 * product opens the same address. The one-argument constructor wires the shared BrowserService and
 * a new ActionTracker; the other accepts replacements.
 */
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;

namespace Telerik.CommonInstaller.Application.Actions.ProductActions
{
    public class ProductRenewAction : ImmediateProductAction
    {
        private readonly IBrowserService browserService;
        private readonly IActionTracker actionTracker;

        public ProductRenewAction(ProductVersion product)
            : this(product, BrowserService.Instance, new ActionTracker())
        {
        }

        public ProductRenewAction(ProductVersion product, IBrowserService browserService, IActionTracker actionTracker)
            : base(product)
        {
            this.browserService = browserService;
            this.actionTracker = actionTracker;
        }

        public override void Execute()
        {
            this.browserService.TryOpenUrl(TelerikWebsiteLinks.Instance.RenewProductUri);
            this.actionTracker.TrackActionExecutedAsync("ProductRenewAction", this.Product);
        }
    }
}
