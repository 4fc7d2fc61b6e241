using System;
using System.IO;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P032
{
    public class SimpleFileBackupTests
    {
        [Fact]
        public void EachBackupIsACopyBesideTheEarlierOnes()
        {
            string folder = Path.Combine(Path.GetTempPath(), "backup-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string configFile = Path.Combine(folder, "NuGet.Config");
                var backup = new SimpleFileBackup(new FileSystemOperator());

                File.WriteAllText(configFile, "first");
                backup.Backup(configFile, folder);
                File.WriteAllText(configFile, "second");
                backup.Backup(configFile, folder);

                Assert.Equal("first", File.ReadAllText(Path.Combine(folder, "NuGet.Config.bak")));
                Assert.Equal("second", File.ReadAllText(Path.Combine(folder, "NuGet.Config (2).bak")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
