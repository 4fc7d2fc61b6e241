/*
 * Whether a package is a product itself or a prerequisite.
 */
namespace Telerik.CommonInstaller.Application.Estimation
{
    public enum PackageType
    {
        Product,
        Prerequisite
    }
}
