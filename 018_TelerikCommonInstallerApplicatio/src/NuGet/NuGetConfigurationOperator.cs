/*
 * Manages the Telerik feed entry in a NuGet configuration through a package source repository and
 * provider. It checks for the feed, adds it under a name not yet in use, stores credentials,
 * removes it and backs up the config file. Every lookup, addition and removal keys on the feed
 * URL, not on the source name. The provider supplies only the config file's location, and the
 * constructor creates the file system operator and backup helper rather than receiving them.
 */
using System.Linq;
using System.Net;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.NuGet.Configuration;

namespace Telerik.CommonInstaller.Application.NuGet
{
    public class NuGetConfigurationOperator : INuGetConfigurationOperator
    {
        private readonly IPackageSourceRepository packageSourceRepository;
        private readonly IPackageSourceProvider packageSourceProvider;
        private readonly IFileSystemOperator fileSystemOperator;
        private readonly ISimpleFileBackup fileBackup;
        private const string TelerikNuGetFeedUrl = "https://nuget.packages.example/v3/index.json";
        private const string DefaultTelerikNuGetFeedName = "TelerikNuGetV3";
        private HandledErrorMetricsReporter handledErrorMetricsReporter;
        private string telerikNuGetFeedName;

        public NuGetConfigurationOperator(IPackageSourceProvider packageSourceProvider, IPackageSourceRepository packageSourceRepository)
        {
            this.packageSourceProvider = packageSourceProvider;
            this.packageSourceRepository = packageSourceRepository;
            this.fileSystemOperator = new FileSystemOperator();
            this.fileBackup = new SimpleFileBackup(this.fileSystemOperator);
        }

        public bool IsNuGetConfigFileAvailable
        {
            get
            {
                // True only when a provider exists and both its root and file name are non-empty;
                // PackageSourceProviderNullObject returns empty strings, so with it this is false.
                return this.packageSourceProvider != null
                    && !string.IsNullOrEmpty(this.packageSourceProvider.ConfigurationFileRoot)
                    && !string.IsNullOrEmpty(this.packageSourceProvider.ConfigurationFileName);
            }
        }

        public void AddTelerikSource()
        {
            string sourceName = this.GetFreeSourceName();
            this.packageSourceRepository.AddPackageSource(TelerikNuGetFeedUrl, sourceName);
        }

        public void BackupConfigFile()
        {
            var path = this.packageSourceProvider.ConfigurationFileRoot;
            var fileName = this.packageSourceProvider.ConfigurationFileName;

            var filePath = this.fileSystemOperator.CombinePath(path, fileName);
            // Both the full file path and its containing directory are handed to the backup
            // helper.
            this.fileBackup.Backup(filePath, path);
        }

        public bool CheckIsTelerikSourceAvailble()
        {
            return this.packageSourceRepository.FindFirstOrDefault(TelerikNuGetFeedUrl) != null;
        }

        public IPackageSource GetTelerikSourceOrNull()
        {
            return this.packageSourceRepository.FindFirstOrDefault(TelerikNuGetFeedUrl);
        }

        public bool CheckIsTelerikSourceWithCredentialsAvailble()
        {
            var telerikSource = this.packageSourceRepository.FindFirstOrDefault(TelerikNuGetFeedUrl);

            // A found source still counts as missing here unless its credentials are saved.
            return telerikSource != null && telerikSource.AreCredentialsSaved;
        }

        public void SetTelerikSourceCredentails(string username, string secret)
        {
            var telerikSource = this.packageSourceRepository.FindFirstOrDefault(TelerikNuGetFeedUrl);
            // Without an existing Telerik source this does nothing; the secret is turned into a
            // SecureString through NetworkCredential before it is stored.
            if (telerikSource != null)
            {
                this.packageSourceRepository.AddPackageSourceCredentials(TelerikNuGetFeedUrl, username, new NetworkCredential(string.Empty, secret).SecurePassword);
            }
        }

        public void RemoveTelerikPackageSources()
        {
            this.packageSourceRepository.RemoveMatchingPackageSources(TelerikNuGetFeedUrl);
        }

        private string GetFreeSourceName()
        {
            // The chosen name is cached after the first call, so later calls return it without
            // checking the current sources again.
            if (string.IsNullOrEmpty(telerikNuGetFeedName))
            {
                var currentSourceNames = this.packageSourceRepository.GetSources().Select(s => s.Name);
                this.telerikNuGetFeedName = DefaultTelerikNuGetFeedName;
                var counter = 1;
                // The counter is incremented before formatting, so the first alternative is
                // suffixed _2: with TelerikNuGetV3 and TelerikNuGetV3_2 already present, the loop
                // settles on TelerikNuGetV3_3.
                while (currentSourceNames.Contains(this.telerikNuGetFeedName))
                {
                    counter++;
                    this.telerikNuGetFeedName = string.Format("{0}_{1}", DefaultTelerikNuGetFeedName, counter);
                }
            }

            return this.telerikNuGetFeedName;
        }

        private HandledErrorMetricsReporter GetHandledErrorMetricsReporter()
        {
            return this.handledErrorMetricsReporter ?? (this.handledErrorMetricsReporter = new HandledErrorMetricsReporter());
        }
    }
}
