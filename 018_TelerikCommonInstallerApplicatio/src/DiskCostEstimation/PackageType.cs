/*
 * Marks a package estimate as either a product or a prerequisite.
 */
namespace Telerik.CommonInstaller.Application.DiskCostEstimation
{
    public enum PackageType
    {
        Product,
        Prerequisite
    }
}
