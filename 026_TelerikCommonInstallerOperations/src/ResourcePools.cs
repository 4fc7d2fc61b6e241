/*
 * Holds two process-wide ResourcePool instances, one for downloads and one for installations. Each
 * is created once when the type is initialized, with a quota of 1, and the same instance is
 * returned to every caller of its getter.
 */
using Telerik.OperationFramework.ResourceOperation;

namespace Telerik.CommonInstaller.Operations
{
    internal static class ResourcePools
    {
        private const int DownloadQuota = 1;
        private const int InstallationQuota = 1;

        private static ResourcePool downloadResourcePool = new ResourcePool(DownloadQuota);

        private static ResourcePool installationResourcePool = new ResourcePool(InstallationQuota);

        public static ResourcePool DownloadResourcePool
        {
            get
            {
                return downloadResourcePool;
            }
        }

        public static ResourcePool InstallationResourcePool
        {
            get
            {
                return installationResourcePool;
            }
        }
    }
}
