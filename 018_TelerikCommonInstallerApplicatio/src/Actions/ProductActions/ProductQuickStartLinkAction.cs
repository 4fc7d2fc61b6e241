/*
 * Immediate action that opens a product's quick-start link, with display text exposed through
 * LinkText. The stored path goes to Process.Start as given, so a URL or document path opens with
 * its associated program.
 */
using System.Diagnostics;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Actions.ProductActions
{
    public class ProductQuickStartLinkAction : ImmediateProductAction
    {
        private readonly string linkPath;
        private readonly string linkText;

        public ProductQuickStartLinkAction(ProductVersion product, string linkText, string linkPath)
            : base(product)
        {
            this.linkPath = linkPath;
            this.linkText = linkText;
        }

        public virtual string LinkText
        {
            get { return this.linkText; }
        }

        public override void Execute()
        {
            Process.Start(this.linkPath);
        }
    }
}
