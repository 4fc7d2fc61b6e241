/*
 * Contract for loading and saving the whole set of package sources, and for locating the backing
 * configuration file.
 */
using System.Collections.Generic;

namespace Telerik.NuGet.Configuration
{
    public interface IPackageSourceProvider
    {
        IEnumerable<IPackageSource> LoadPackageSources();

        void SavePackageSources(IEnumerable<IPackageSource> sources);

        string ConfigurationFileRoot { get; }
        string ConfigurationFileName { get; }
    }
}
