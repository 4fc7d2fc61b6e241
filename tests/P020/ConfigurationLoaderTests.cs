using System;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P020
{
    public class ConfigurationLoaderTests
    {
        [Fact]
        public void TheEmbeddedConfigurationsLoadAndTheServicesAddressPointsTheirEndpointsAtIt()
        {
            const string ServicesAddress = "http://localhost:8123";
            string runAddress = Environment.GetEnvironmentVariable("COMMONINSTALLER_SERVICES_ADDRESS");
            Environment.SetEnvironmentVariable("COMMONINSTALLER_SERVICES_ADDRESS", ServicesAddress);
            try
            {
                var settings = ConfigurationLoader.Load("Telerik.CommonInstaller.DataAccess.RuntimeServiceClient.config").AppSettings.Settings;
                Assert.Equal(ServicesAddress + "/", settings["downloads_service_base_endpoint"].Value);
                Assert.Equal(ServicesAddress + "/v2/oauth/vendor/token", settings["telerik_token_endpoint"].Value);
                Assert.Equal("common-installer", settings["client_id"].Value);

                foreach (var resource in new[] { "TelerikEntitlementService", "SsoClient", "UserInfoService" })
                {
                    var endpoints = ConfigurationLoader.Load("Telerik.CommonInstaller.DataAccess." + resource + ".config").AppSettings.Settings;
                    foreach (string key in endpoints.AllKeys)
                    {
                        if (key != "client_id")
                        {
                            Assert.StartsWith(ServicesAddress + "/", endpoints[key].Value);
                        }
                    }
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMONINSTALLER_SERVICES_ADDRESS", runAddress);
            }
        }
    }
}
