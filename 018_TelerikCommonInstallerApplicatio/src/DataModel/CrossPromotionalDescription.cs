/*
 * Holds the title, text and link of a product's cross-promotional flyout, as set in its
 * constructor.
 */
namespace Telerik.CommonInstaller.Application.DataModel
{
	public class CrossPromotionalDescription
	{
		public CrossPromotionalDescription(string title, string text, Link link)
		{
			this.Title = title;
			this.Text = text;
			this.Link = link;
		}

		public string Title { get; private set; }

		public string Text { get; private set; }

		public Link Link { get; private set; }
	}
}
