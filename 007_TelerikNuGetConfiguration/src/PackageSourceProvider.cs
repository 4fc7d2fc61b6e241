/*
 * Adapts NuGet's own PackageSourceProvider to IPackageSourceProvider, converting between NuGet
 * source objects and this library's PackageSource wrapper in both directions.
 */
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

        public string ConfigurationFileRoot => base.Settings.GetConfigRoots().FirstOrDefault();

        public string ConfigurationFileName => System.IO.Path.GetFileName(base.Settings.GetConfigFilePaths().FirstOrDefault());

        public void SavePackageSources(IEnumerable<IPackageSource> sources)
        {
            // Each item must be this library's internal PackageSource; any other IPackageSource
            // implementation throws InvalidCastException here.
            base.SavePackageSources(sources.Select(s => ((PackageSource) s).Source));
        }

        /// <summary>
        /// Implemented explicitly because the base class has a method of the same name returning
        /// NuGet types; each enumeration of the result builds fresh wrappers.
        /// </summary>
        IEnumerable<IPackageSource> IPackageSourceProvider.LoadPackageSources()
        {
            return base.LoadPackageSources().Select(s => new PackageSource(s));
        }
    }
}
