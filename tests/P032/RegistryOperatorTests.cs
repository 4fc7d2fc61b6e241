using System.Linq;
using Telerik.CommonInstaller.SystemWrappers.Registry;
using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P032
{
    public class RegistryOperatorTests
    {
        [Theory]
        [InlineData(RegistryPlatform.Platform32Bit)]
        [InlineData(RegistryPlatform.Platform64Bit)]
        public void CreatedKeyIsWrittenReadBackAndListsItsValueNames(RegistryPlatform platform)
        {
            var registryOperator = new RegistryOperator();
            string subKey = @"SOFTWARE\Telerik\RegistryOperatorTests\" + platform;

            IRegistryKey createdKey = registryOperator.CreateRegistryKey(RegistryRoot.LocalMachine, platform, subKey);
            createdKey.SetValue("Version", "2.1.0");
            createdKey.SetValue("DisableAnalytics", 1);
            IRegistryKey openedKey = registryOperator.OpenRegistryKey(RegistryRoot.LocalMachine, platform, subKey);

            Assert.Equal("2.1.0", openedKey.GetValue("Version"));
            Assert.Equal(1, openedKey.GetValue("DisableAnalytics"));
            Assert.Equal(new[] { "DisableAnalytics", "Version" }, openedKey.GetValueNames().OrderBy(name => name));
        }

        [Fact]
        public void MissingKeyOpensAsNull()
        {
            var registryOperator = new RegistryOperator();

            Assert.Null(registryOperator.OpenRegistryKey(RegistryRoot.CurrentUser, RegistryPlatform.Default, @"Software\Telerik\RegistryOperatorTests\Missing"));
        }
    }
}
