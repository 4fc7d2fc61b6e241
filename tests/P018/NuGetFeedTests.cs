/*
 * Adds the NuGet feed to a NuGet.Config in a folder of the test's own and checks the result on
 * disk. The config is written first with nuget.org, a source already named TelerikNuGetV3 that
 * points elsewhere, and a legacy feed. The operators come from the container over a provider and
 * repository for that file. The calls follow one order: back up, check, add the source, set the
 * user's credentials, detect and delete legacy sources, then remove. The file is read again
 * through a new provider, so assertions see what was saved rather than what is held in memory.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Practices.Unity;
using Telerik.CommonInstaller.Application;
using Telerik.CommonInstaller.Application.NuGet;
using Telerik.CommonInstaller.Tests.Services;
using Telerik.NuGet.Configuration;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P018
{
    // The NuGet feed the sign-in page sets up: the operators resolved from the container as the main window registers
    // them, over a NuGet.Config in a folder of its own; the steps as the sign-in and options pages take them.
    [Collection(ServicesStandIn.Collection)]
    public sealed class NuGetFeedTests : IDisposable
    {
        /// <summary>
        /// The address the added source is expected to have; its credentials are looked up by it.
        /// </summary>
        private const string Feed = "https://nuget.packages.example/v3/index.json";
        private const string LegacyFeed = "https://nuget.packages.example/nuget";
        /// <summary>
        /// A GUID in the folder name keeps this config apart from any other test's; Dispose deletes
        /// the folder with its contents.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "nuget-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void TheFeedIsAddedWithTheUsersCredentialsAfterABackupTheLegacyFeedRemovedAndTheFeedRemovedAgain()
        {
            string configFile = Path.Combine(this.folder, "NuGet.Config");
            Directory.CreateDirectory(this.folder);
            // TelerikNuGetV3 already names another address, so the added feed has to take a
            // different name.
            File.WriteAllText(configFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><packageSources>" +
                "<add key=\"nuget.org\" value=\"https://api.nuget.org/v3/index.json\" /><add key=\"TelerikNuGetV3\" value=\"https://other.example/v3/index.json\" />" +
                "<add key=\"legacy\" value=\"" + LegacyFeed + "\" /></packageSources></configuration>");
            IPackageSourceProvider provider = new PackageSourceProviderFactory().GetPackageSourceProvider(this.folder, "NuGet.Config");
            IPackageSourceRepository repository = new PackageSourceRepository(provider);
            var container = DependenciesContainer.Instance;
            container.RegisterType<INuGetConfigurationOperator, NuGetConfigurationOperator>();
            container.RegisterType<INuGetConfigMigrationOperator, NuGetV3MigrationOperator>();
            // Registering the provider and repository for this folder makes the resolved operators
            // work on the test's config.
            container.RegisterInstance(provider);
            container.RegisterInstance(repository);
            var feed = container.Resolve<NuGetConfigurationOperator>();
            var migration = container.Resolve<INuGetConfigMigrationOperator>();
            Catalogue.Write(new string[0]);
            // The sign-in gives the user whose email is expected as the source's username.
            Assert.True(ServicesStandIn.RuntimeServiceClient.SetCurrentUser(Catalogue.Email, Catalogue.Password));

            Assert.True(feed.IsNuGetConfigFileAvailable);
            Assert.True(new NuGetConfiguration(feed, migration).ShouldShowNuGetCheckbox);
            // The backup is taken before any change; the .bak is expected to still hold the legacy
            // source.
            feed.BackupConfigFile();
            // The existing TelerikNuGetV3 entry points elsewhere, so the Telerik source is
            // expected not to be found.
            Assert.False(feed.CheckIsTelerikSourceAvailble());
            feed.AddTelerikSource();
            feed.SetTelerikSourceCredentails(Catalogue.Email, Catalogue.Password);
            Assert.True(migration.CheckIsLegacyTelerikSourceAvailable());
            migration.DeleteAllLegacyTelerikSources();

            Assert.Contains("<add key=\"legacy\"", File.ReadAllText(configFile + ".bak"));
            var sources = new PackageSourceRepository(new PackageSourceProviderFactory().GetPackageSourceProvider(this.folder, "NuGet.Config"));
            // The added source is expected as TelerikNuGetV3_2, after the name already taken, and
            // the legacy source is expected to be gone.
            Assert.Equal(new[] { "nuget.org", "TelerikNuGetV3", "TelerikNuGetV3_2" }, sources.GetSources().Select(s => s.Name));
            Assert.True(feed.CheckIsTelerikSourceWithCredentialsAvailble());
            Assert.Equal(Catalogue.Email, sources.GetPackageSourceCredential(Feed).Username);
            Assert.False(migration.CheckIsLegacyTelerikSourceAvailable());

            // After removal no Telerik source is expected, and the feed's address no longer
            // appears in the file.
            feed.RemoveTelerikPackageSources();

            Assert.Null(feed.GetTelerikSourceOrNull());
            Assert.DoesNotContain(Feed, File.ReadAllText(configFile));
        }
    }
}
