using Telerik.CommonInstaller.DataAccess.Config;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P020
{
    // The settings come from the test assembly's App.config.
    public class InstallerWorkflowDetectorTests
    {
        [Fact]
        public void ReadsTheRegistrationAndABTestWorkflowsFromTheAppSettings()
        {
            var detector = new InstallerWorkflowDetector();

            Assert.True(detector.IsRegistrationDisabled);
            Assert.Equal("PerLicenseInstallMassActions", detector.GetABTestWorkflow());
        }
    }
}
