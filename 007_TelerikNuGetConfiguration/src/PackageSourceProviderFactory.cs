/*
 * Builds an IPackageSourceProvider for a given NuGet config folder and file, or for the current
 * user's default NuGet.Config. The default folder is chosen per operating system. The file is
 * loaded through NuGet's Settings.LoadSpecificSettings, and the resulting settings are wrapped in
 * the internal PackageSourceProvider, which is what the repository's save path expects.
 */
using System;
using System.Runtime.InteropServices;
using NuGet.Configuration;
using Telerik.NuGet.Configuration.Exceptions;
using Settings = NuGet.Configuration.Settings;

namespace Telerik.NuGet.Configuration
{
    public class PackageSourceProviderFactory
    {
        const string DefaultConfigFileName = "NuGet.Config";
        const string DefaultConfigFolderName = "NuGet";

        public IPackageSourceProvider GetCurrentUserPackageSourceProvider()
        {
            string nuGetConfigFolderPath = GetNuGetConfigFolderPath();

            return GetPackageSourceProvider(nuGetConfigFolderPath, DefaultConfigFileName);
        }

        public IPackageSourceProvider GetPackageSourceProvider(string nuGetConfigFolder, string configFileName)
        {
            // An InvalidOperationException from loading is rethrown as
            // PerUserNuGetConfigurationFileMissingException, with the same message and the
            // original as its inner exception; other exceptions pass through unchanged.
            try
            {
                var innerSettings = Settings.LoadSpecificSettings(nuGetConfigFolder, configFileName);

                return new PackageSourceProvider(innerSettings);
            }
            catch (InvalidOperationException missingConfigurationFileException)
            {
                throw new PerUserNuGetConfigurationFileMissingException(missingConfigurationFileException.Message, missingConfigurationFileException);
            }
        }

        private string GetNuGetConfigFolderPath()
        {
            // Windows uses the roaming ApplicationData folder plus NuGet; other platforms use the
            // home folder plus .nuget/NuGet.
            if (IsWindows())
            {
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), DefaultConfigFolderName);
            }

            return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", DefaultConfigFolderName);
        }

        private bool IsWindows()
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        }
    }
}
