using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.Tests.Services;
using Telerik.REST.Client.Models;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P006
{
    [Collection(ServicesStandIn.Collection)]
    public class RestClientTests
    {
        [Fact]
        public void AnAccessTokenTheServiceRefusesIsRenewedWithTheRefreshTokenAndTheCallRepeated()
        {
            ServicesStandIn.Write("users.json", "[{\"Email\":\"kim@example.test\",\"Password\":\"pw\",\"Country\":12}]");
            var client = ServicesStandIn.RuntimeServiceClient;
            client.SetCurrentUser("kim@example.test", "pw");
            var stale = new AccessToken { Token = "no-longer-valid", RefreshToken = client.DownloadsService.GetUserAccessToken().RefreshToken };

            Assert.Equal("Canada", new UserInfoService().GetUserCountry(stale));
            // The token object itself is expected to carry the renewed access token after the
            // call.
            Assert.NotEqual("no-longer-valid", stale.Token);
        }
    }
}
