/*
 * Title and address pair used for product links.
 */
namespace Telerik.CommonInstaller.Application.DataModel
{
	public class Link
	{
		public string Title { get; set; }

		public string Url { get; set; }
	}
}
