/*
 * Product categories with fixed numeric values from 0 to 4.
 */
namespace Telerik.CommonInstaller.DataModels
{
    public enum ProductType
    {
        Required = 0,
        Suggested = 1,
        Other = 2,
        Standalone = 3,
        Parent = 4
    }
}
