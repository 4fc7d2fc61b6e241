/*
 * Stands in for a NuGet configuration with no file: root and name are empty, so
 * NuGetConfigurationOperator reports no config file; loading yields a fresh empty list on each
 * call, and saving discards the sources.
 */
using System.Collections.Generic;
using Telerik.NuGet.Configuration;

namespace Telerik.CommonInstaller.Application.NuGet
{
    public class PackageSourceProviderNullObject : IPackageSourceProvider
    {
        public string ConfigurationFileRoot
        {
            get
            {
                return string.Empty;
            }
        }

        public string ConfigurationFileName
        {
            get
            {
                return string.Empty;
            }
        }

        public IEnumerable<IPackageSource> LoadPackageSources()
        {
            var result = new List<IPackageSource>();
            return result;
        }

        public void SavePackageSources(IEnumerable<IPackageSource> sources)
        {
        }
    }
}
