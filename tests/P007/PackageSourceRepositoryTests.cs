using System;
using System.IO;
using System.Linq;
using Telerik.NuGet.Configuration;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P007
{
    public class PackageSourceRepositoryTests : IDisposable
    {
        private const string Feed = "https://nuget.packages.example/v3/index.json";
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void SourceIsAddedFoundAndRemovedInTheUsersNuGetConfig()
        {
            // The file as NuGet itself names it, in a folder of its own instead of the user's.
            string configFile = Path.Combine(this.folder, "NuGet.Config");
            Directory.CreateDirectory(this.folder);
            File.WriteAllText(configFile,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><packageSources>" +
                "<add key=\"nuget.org\" value=\"https://api.nuget.org/v3/index.json\" /></packageSources></configuration>");

            var provider = new PackageSourceProviderFactory().GetPackageSourceProvider(this.folder, "NuGet.Config");
            var repository = new PackageSourceRepository(provider);
            Assert.Equal(this.folder, provider.ConfigurationFileRoot);
            Assert.Equal("NuGet.Config", provider.ConfigurationFileName);
            Assert.Null(repository.FindFirstOrDefault(Feed));

            repository.AddPackageSource(Feed, "TelerikNuGetV3");

            var added = new PackageSourceRepository(new PackageSourceProviderFactory().GetPackageSourceProvider(this.folder, "NuGet.Config")).FindFirstOrDefault(Feed);
            Assert.Equal("TelerikNuGetV3", added.Name);
            Assert.Contains(Feed, File.ReadAllText(configFile));
            Assert.Equal(2, repository.GetSources().Count());

            repository.RemoveMatchingPackageSources(Feed);

            Assert.Null(repository.FindFirstOrDefault(Feed));
            Assert.DoesNotContain(Feed, File.ReadAllText(configFile));
            Assert.Equal("nuget.org", repository.GetSources().Single().Name);
        }
    }
}
