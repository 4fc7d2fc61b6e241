/*
 * Reports an install info as Installed as soon as any one of its packages' installers is detected
 * as installed. Otherwise, including when it has no packages, it reports NotInstalled.
 */
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.Detection;

namespace Telerik.CommonInstaller.Application.Helpers
{
    internal static class IProductExtensions
    {
        public static InstallationState GetInstallationState(this IInstallInfo telerikProduct)
        {
            // A new cache instance is created on each call, so no cache instance is shared between
            // calls.
            InstallationStateCache installationStateCache = new InstallationStateCache();
            foreach (IInstallPackage package in telerikProduct.InstallPackages)
            {
                if (installationStateCache.GetInstallationState(package.Installer) == InstallationState.Installed)
                {
                    return InstallationState.Installed;
                }
            }

            return InstallationState.NotInstalled;
        }
    }
}
