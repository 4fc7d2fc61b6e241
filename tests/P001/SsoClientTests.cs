using System.Net;
using Telerik.CommonInstaller.Tests.Services;
using Telerik.REST.Client.Models;
using Telerik.Sso;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P001
{
    // The browser cannot be reached on this Mono (README, "Stand-ins"), so the sign-in page's redirect is
    // read here and handed to the client as an application that has the redirect URL does.
    [Collection(ServicesStandIn.Collection)]
    public class SsoClientTests
    {
        [Fact]
        public void TheCodeOfTheSignInRedirectIsExchangedForTheUsersToken()
        {
            string server = ServicesStandIn.Address;
            ServicesStandIn.Write("users.json", "[{\"Email\":\"sso@example.test\",\"Password\":\"pw\",\"Country\":14}]");
            ISsoClient client = new SsoClient("common-installer", server + "desktop/redirect")
                .SetEnvironment(server + "login", server + "v2/oauth/vendor/token", server + "v2/fed/vendor/token");

            var signInPage = (HttpWebRequest)WebRequest.Create(client.GetAuthorizationRequestUrl("http://127.0.0.1:3000/", "installer", "RCWPF"));
            signInPage.AllowAutoRedirect = false;
            string redirect;
            using (var response = signInPage.GetResponse())
            {
                redirect = response.Headers["Location"];
            }

            AccessToken token = MonoWebConfiguration.Kept(() => client.GetAccessTokenFromUrl(redirect));

            Assert.Equal("sso@example.test", token.UserInfo.Email);
            Assert.False(string.IsNullOrEmpty(token.RefreshToken));
        }
    }
}
