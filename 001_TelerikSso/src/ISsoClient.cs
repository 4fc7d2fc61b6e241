using System.Threading.Tasks;
using Telerik.REST.Client.Models;

namespace Telerik.Sso
{
    public interface ISsoClient : ISsoClientConfig
    {
        /// <summary>
        /// Performs the whole authentication process. Call this method if you need the SSO client to create a loopback address.
        /// </summary>
        /// <param name="productCode">The product code for which the token will be retrieved. If no product code is specified, Platform access token will be requested.</param>
        /// <returns>Access token received from the Telerik identity service.</returns>
        AccessToken GetAccessToken(string productCode = null);

        /// <summary>
        /// Performs the whole authentication process. Call this method if you already have redirect uri url and state data.
        /// </summary>
        /// <param name="appProtocol">The redirect uri of your application. ex. http://localhost:3000/</param>
        /// <param name="appName">The name of your application. ex. web.react.demo</param>
        /// <param name="productCode">The product code for which the token will be retrieved. If no product code is specified, Platform access token will be requested.</param>
        /// <returns>Access token received from the Telerik identity service.</returns>
        AccessToken GetAccessToken(string appProtocol, string appName, string productCode = null);

        AccessToken GetAccessTokenFromUrl(string authorizationRedirectUrl);

        Task<AccessToken> GetAccessTokenAsync(string productCode = null);

        Task<AccessToken> GetAccessTokenAsync(string appProtocol, string appName, string productCode = null);

        /// <summary>
        /// Gets the URL which invokes the authentication process
        /// </summary>
        /// <param name="appProtocol">The redirect uri of your application. ex. http://localhost:3000/</param>
        /// <param name="appName">The name of your application. ex. web.react.demo</param>
        /// <param name="productCode">The product code for which the token will be retrieved. If no product code is specified, Platform access token will be requested.</param>
        /// <returns></returns>
        string GetAuthorizationRequestUrl(string appProtocol, string appName, string productCode);
    }
}
