/*
 * Exercises the package source repository against the current user's NuGet.Config: seeds the file
 * with one source, adds the feed, reads it back and removes it. The repository's answers and the
 * file text are both checked at each step.
 */
using System;
using System.IO;
using System.Linq;
using Telerik.NuGet.Configuration;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P007
{
    public class PackageSourceRepositoryTests
    {
        private const string Feed = "https://nuget.packages.example/v3/index.json";

        [Fact]
        public void SourceIsAddedFoundAndRemovedInTheUsersNuGetConfig()
        {
            // The current user's file as NuGet itself names it, under the run's temporary HOME (test.runsettings).
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            // Stops the test before anything is written if the run's home folder is not under the
            // temporary folder, so a real user's NuGet configuration is never touched.
            Assert.StartsWith(Path.GetTempPath(), home + "/");
            string folder = Path.Combine(home, ".nuget", "NuGet");
            string configFile = Path.Combine(folder, "NuGet.Config");
            Directory.CreateDirectory(folder);
            // Seeding the file gives a known starting state and an existing source that must
            // survive both the add and the remove.
            File.WriteAllText(configFile,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><packageSources>" +
                "<add key=\"company\" value=\"https://packages.company.example/v3/index.json\" /></packageSources></configuration>");

            var provider = new PackageSourceProviderFactory().GetCurrentUserPackageSourceProvider();
            var repository = new PackageSourceRepository(provider);
            Assert.Equal(folder, provider.ConfigurationFileRoot);
            Assert.Equal("NuGet.Config", provider.ConfigurationFileName);
            Assert.Null(repository.FindFirstOrDefault(Feed));

            repository.AddPackageSource(Feed, "TelerikNuGetV3");

            // A second provider from the factory is asked here, so finding the feed shows that the
            // add reached the file and is not only held by the first repository.
            var added = new PackageSourceRepository(new PackageSourceProviderFactory().GetCurrentUserPackageSourceProvider()).FindFirstOrDefault(Feed);
            Assert.Equal("TelerikNuGetV3", added.Name);
            Assert.Contains(Feed, File.ReadAllText(configFile));
            // The seeded source is expected to stay first, with the new one after it.
            Assert.Equal(new[] { "company", "TelerikNuGetV3" }, repository.GetSources().Select(s => s.Name));

            repository.RemoveMatchingPackageSources(Feed);

            Assert.Null(repository.FindFirstOrDefault(Feed));
            Assert.DoesNotContain(Feed, File.ReadAllText(configFile));
            // After the removal, exactly the seeded source must remain.
            Assert.Equal("company", repository.GetSources().Single().Name);
        }
    }
}
