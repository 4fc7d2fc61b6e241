/*
 * Enumerates three product categories: purchase, trial and free.
 */
namespace Telerik.CommonInstaller.Application.DataModel.ControlPanel
{
	public enum ProductCategory
	{
		Purchase,
		Trial,
		Free
	}
}
