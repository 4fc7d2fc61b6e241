/*
 * Contract for a client that gets OAuth tokens for a user or the app and sends HTTP requests with
 * them; RestClient implements it, caching one user token that the SetUser overloads and
 * SetUserAccessToken replace.
 */
namespace Telerik.REST.Client
{
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Models;

    public interface IRestClient
    {
        void SetUser(string authorizationCode, string redirectUri, string provider);
        void SetUser(string username, string password);
        void SetUserAccessToken(AccessToken accessToken);
        AccessToken GetUserAccessToken();
        bool CheckIsRefreshTokenValid(string refreshToken);
        string ExecuteRequest(RequestOptions options, out WebHeaderCollection responseHeaders);
        /// <summary>
        /// RestClient copies these arguments into a RequestOptions and forwards to the overload
        /// above.
        /// </summary>
        string ExecuteRequest(string url, string method, out WebHeaderCollection responseHeaders, string requestBody = null, bool skipAuthentication = false, bool executeAnonymously = false, bool shouldArchiveRequestBody = false, bool isIgnoringServicePointError = false);
        Task<string> ExecuteRequestAsync(HttpMethod method, string requestUri, string requestBody, bool skipAuthentication, bool executeAnonymously, bool shouldArchiveRequestBody);
    }
}
