/*
 * Supplies addresses for finished installs, multi-product installs and uninstalls, plus a
 * per-product install address looked up by code.
 */
namespace Telerik.CommonInstaller.Application
{
    public interface IInstallationFinishedUrls
    {
        string InstallUrl { get; }

        string MultipleProductsInstallUrl { get; }

        string UninstallUrl { get; }

        string GetProductInstallUrl(string productCode);
    }
}
