using System.Collections.Generic;
using System.Linq;
using NuGet.Configuration;

namespace Telerik.NuGet.Configuration
{
    internal class PackageSourceProvider : global::NuGet.Configuration.PackageSourceProvider, IPackageSourceProvider
    {
        public PackageSourceProvider(ISettings settings) : base(settings)
        {
        }

        public string ConfigurationFileRoot => base.Settings.Root;

        public string ConfigurationFileName => base.Settings.FileName;

        public void SavePackageSources(IEnumerable<IPackageSource> sources)
        {
            base.SavePackageSources(sources.Select(s => ((PackageSource) s).Source));
        }

        IEnumerable<IPackageSource> IPackageSourceProvider.LoadPackageSources()
        {
            return base.LoadPackageSources().Select(s => new PackageSource(s));
        }
    }
}
