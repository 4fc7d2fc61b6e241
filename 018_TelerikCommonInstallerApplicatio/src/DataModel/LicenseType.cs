/*
 * License kinds a product version can carry: free, trial or purchased.
 */
namespace Telerik.CommonInstaller.Application.DataModel
{
    public enum LicenseType
    {
        Free,
        Trial,
        Purchase
    }
}
