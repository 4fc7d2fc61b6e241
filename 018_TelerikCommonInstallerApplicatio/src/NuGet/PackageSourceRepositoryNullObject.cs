/*
 * Package source repository that stores nothing: every write is ignored, lookups return null and
 * GetSources returns a fresh empty list. Used with NuGetConfigurationOperator, the Telerik source
 * reads as absent and the free source name is the default one.
 */
using System.Collections.Generic;
using System.Security;
using Telerik.NuGet.Configuration;

namespace Telerik.CommonInstaller.Application.NuGet
{
    public class PackageSourceRepositoryNullObject : IPackageSourceRepository
    {
        public void AddPackageSource(string source, string name)
        {
        }

        public void AddPackageSource(string source, string name, string username, SecureString password)
        {
        }

        public void AddPackageSourceCredentials(string source, string username, SecureString password)
        {
        }

        public IPackageSource FindFirstOrDefault(string source)
        {
            // Callers treat null as source not found.
            return null;
        }

        public global::NuGet.Configuration.PackageSourceCredential GetPackageSourceCredential(string source)
        {
            return null;
        }

        public IEnumerable<IPackageSource> GetSources()
        {
            return new List<IPackageSource>();
        }

        public void RemoveMatchingPackageSources(string source)
        {
        }
    }
}
