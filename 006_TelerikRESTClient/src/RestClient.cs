namespace Telerik.REST.Client
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;
    using Exceptions;
    using IO.Compression;
    using Models;
    using Newtonsoft.Json;

    /// <summary>
    /// A client that performs the OAuth flow, executes requests and authorizes the users.
    /// </summary>
    public class RestClient : IRestClient
    {
        private static readonly Encoding DefaultEncoding = Encoding.GetEncoding("ISO-8859-1");
        private static readonly Encoding UTF8 = Encoding.UTF8;

        private readonly object syncRoot = new object();
        private readonly ClientSettings settings;
        private readonly IArchivator archivator;

        private AccessToken userAccessToken;
        private AccessToken appAccessToken;

        public RestClient(ClientSettings settings)
            : this(settings, new GZip())
        {
        }

        private RestClient(ClientSettings settings, IArchivator archivator)
        {
            this.settings = settings;
            this.archivator = archivator;
        }
        
        /// <summary>
        /// Performs the third step of the OAuth flow. Constructs the access token request.
        /// Caches the response for the next HTTP communication. If the response contains a <c>refresh_token</c> it should be saved,
        /// preferably in a persistent storage to be used in the next request.
        /// </summary>
        /// <param name="authorizationCode">The authorization code.</param>
        /// <param name="redirectUri">The request's <c>redirect_uri</c> value that was used in the first step during the URL construction.</param>
        /// <param name="provider">A provider to authenticate a user with.</param>
        public void SetUser(string authorizationCode, string redirectUri, string provider)
        {
            string requestPayload = String.Format("grant_type=authorization_code&code={0}&redirect_uri={1}", Uri.EscapeDataString(authorizationCode), Uri.EscapeDataString(redirectUri));
            
            lock (syncRoot)
            {
                AccessToken token = GetAccessTokenCore(requestPayload, provider);
                this.userAccessToken = new AccessToken();
                this.userAccessToken.Token = token.Token;
                this.userAccessToken.RefreshToken = token.RefreshToken;
                this.userAccessToken.UserInfo = token.UserInfo;
            }
        }

        /// <summary>
        /// Performs the client authentication against the passed username and password.
        /// Caches the response for the next HTTP communication.
        /// </summary>
        /// <param name="username">The user's name.</param>
        /// <param name="password">The user's password.</param>
        public void SetUser(string username, string password)
        {
            string requestPayload = String.Format("grant_type=password&username={0}&password={1}", Uri.EscapeDataString(username), Uri.EscapeDataString(password));
            
            lock (syncRoot)
            {
                AccessToken token = GetAccessTokenCore(requestPayload, null);
                this.userAccessToken = new AccessToken();
                this.userAccessToken.Token = token.Token;
                this.userAccessToken.RefreshToken = token.RefreshToken;
                this.userAccessToken.UserInfo = token.UserInfo;
            }
        }
        
        /// <summary>
        /// Sets the user's access token. Can be used when the user is persisted in a session, cookie or any storage.
        /// </summary>
        /// <param name="accessToken">The user instance.</param>
        public void SetUserAccessToken(AccessToken accessToken)
        {
            this.userAccessToken = accessToken;
        }

        /// <summary>
        /// Returns the underlying <c>AccessToken</c> instance. Can be used when  the user is serialized to any storage.
        /// </summary>
        public AccessToken GetUserAccessToken()
        {
            return this.userAccessToken;
        }

        /// <summary>
        /// Checks if refresh token is valid.
        /// </summary>
        /// <param name="refreshToken">refresh token</param>
        /// <returns>valid refresh token</returns>
        public bool CheckIsRefreshTokenValid(string refreshToken)
        {
            try
            {
                this.GetAccessToken(refreshToken);
                return true;
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response != null && response.StatusCode == HttpStatusCode.BadRequest)
                {
                    return false;
                }
                throw;
            }
        }

        /// <summary>
        /// Performs an HTTP request. If there is user access token available, the request will be signed. However, a session for the app-only mode will
        /// be established if no user access token is available or the request is executed anonymously.
        /// </summary>
        /// <param name="url">The endpoint's URL.</param>
        /// <param name="method">The request's HTTP method.</param>
        /// <param name="responseHeaders">Headers of the response.</param>
        /// <param name="requestBody">The request's body.</param>
        /// <param name="skipAuthentication">If true, the request will not be signed even if there are user credentials.</param>
        /// <param name="executeAnonymously">If true, the request will be signed with as app only user.</param>
        /// <param name="shouldArchiveRequestBody">If true, the request body will be gzipped.</param>
        /// <param name="isIgnoringServicePointError">If true, a failure to set up the connection's service point does not stop the request.</param>
        /// <returns>The endpoint's response body.</returns>
        public string ExecuteRequest(string url, string method, out WebHeaderCollection responseHeaders, string requestBody = null, bool skipAuthentication = false, bool executeAnonymously = false, bool shouldArchiveRequestBody = false, bool isIgnoringServicePointError = false)
        {
            RequestOptions options = new RequestOptions(url, method)
            {
                RequestBody = requestBody,
                SkipAuthentication = skipAuthentication,
                ExecuteAnonymously = executeAnonymously,
                ShouldArchiveRequestBody = shouldArchiveRequestBody,
                IsIgnoringServicePointError = isIgnoringServicePointError
            };

            return this.ExecuteRequest(options, out responseHeaders);
        }

        /// <summary>
        /// Performs an HTTP request. If there is user access token available, the request will be signed. However, a session for the app-only mode will
        /// be established if no user access token is available or the request is executed anonymously.
        /// </summary>
        /// <param name="options">The configuration for the request.</param>
        /// <param name="responseHeaders">Headers of the response.</param>
        /// <returns>The endpoint's response body.</returns>
        public string ExecuteRequest(RequestOptions options, out WebHeaderCollection responseHeaders)
        {
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            options.RequestBodyArray = string.IsNullOrEmpty(options.RequestBody) ? Array.Empty<Byte>() : UTF8.GetBytes(options.RequestBody);
            options.RequestBodyArchived = false;

            Func<HttpWebRequest, HttpWebResponse, string, string> action = (request, response, responseBody) =>
            {
                return responseBody;
            };

            return this.SafelyExecuteRequest(action, options, out responseHeaders, options.SkipAuthentication, options.ExecuteAnonymously);
        }

        public async Task<string> ExecuteRequestAsync(HttpMethod method, string requestUri, string requestBody, bool skipAuthentication, bool executeAnonymously, bool shouldArchiveRequestBody)
        {
            byte[] requestBodyArray = string.IsNullOrEmpty(requestBody) ? Array.Empty<Byte>() : UTF8.GetBytes(requestBody);

            return await this.SafeExecuteRequestAsync(method, requestUri, requestBodyArray, skipAuthentication, executeAnonymously, shouldArchiveRequestBody);
        }

        private async Task<string> SafeExecuteRequestAsync(HttpMethod method, string requestUri, byte[] requestBody, bool skipAuthentication, bool executeAnonymously, bool shouldArchiveRequestBody)
        {
            if (skipAuthentication)
            {
                using (HttpResponseMessage response = await this.ExecuteCoreAsync(method, requestUri, requestBody, null, shouldArchiveRequestBody))
                {
                    return await response.Content.ReadAsStringAsync();
                }
            }
            else
            {
                AccessToken token = executeAnonymously || this.userAccessToken == null ? await this.GetAppAccessTokenAsync() : this.userAccessToken;

                HttpResponseMessage response = await this.ExecuteCoreAsync(method, requestUri, requestBody, token.Token, shouldArchiveRequestBody);
                using (response)
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        await this.RefreshAccessTokenAsync(token);

                        using (HttpResponseMessage retryResponse = await this.ExecuteCoreAsync(method, requestUri, requestBody, token.Token, shouldArchiveRequestBody))
                        {
                            return await retryResponse.Content.ReadAsStringAsync();
                        }
                    }

                    return await response.Content.ReadAsStringAsync();
                }
            }
        }

        private async Task<HttpResponseMessage> ExecuteCoreAsync(HttpMethod method, string requestUri, byte[] requestBody, string token, bool shouldArchiveRequestBody)
        {
            try
            {
                using (HttpClientHandler clientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip, PreAuthenticate = true, AllowAutoRedirect = false })
                using (HttpClient httpClient = new HttpClient(clientHandler))
                using (HttpRequestMessage requestMessage = new HttpRequestMessage(method, requestUri))
                {
                    requestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    requestMessage.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
                    requestMessage.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue("deflate"));

                    if (!string.IsNullOrEmpty(token))
                    {
                        requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    }

                    if (requestBody != null && requestBody.Length > 0)
                    {
                        if (shouldArchiveRequestBody)
                        {
                            byte[] archiveRawRequest = archivator.Compress(requestBody);

                            requestMessage.Content = new ByteArrayContent(archiveRawRequest);

                            requestMessage.Content.Headers.ContentEncoding.Add("gzip");
                        }
                        else
                        {
                            requestMessage.Content = new ByteArrayContent(requestBody);
                        }

                        if (method == HttpMethod.Post || method == HttpMethod.Put || method == new HttpMethod("PATCH"))
                        {
                            requestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                        }
                    }

                    httpClient.DefaultRequestHeaders.ExpectContinue = false;

                    return await httpClient.SendAsync(requestMessage);
                }
            }
            catch (WebException e)
            {
                throw new RestWebException(requestUri, e);
            }
            catch (Exception e)
            {
                throw new ServiceCallException(requestUri, e);
            }
        }

        private async Task RefreshAccessTokenAsync(AccessToken tokenResponse)
        {
            if (string.IsNullOrEmpty(tokenResponse.RefreshToken))
            {
                AccessToken token = await this.GetAppAccessTokenAsync();

                tokenResponse.Token = token.Token;
            }
            else
            {
                AccessToken token = await this.GetAccessTokenAsync(tokenResponse.RefreshToken);

                tokenResponse.Token = token.Token;
            }
        }

        private async Task<AccessToken> GetAppAccessTokenAsync()
        {
            if (this.appAccessToken == null)
            {
                string requestPayload = "grant_type=client_credentials";

                this.appAccessToken = await this.GetAccessTokenCoreAsync(requestPayload, null);
            }

            return this.appAccessToken;
        }

        private async Task<AccessToken> GetAccessTokenAsync(string refreshToken)
        {
            string requestPayload = String.Format("grant_type=refresh_token&refresh_token={0}", Uri.EscapeDataString(refreshToken));

            return await this.GetAccessTokenCoreAsync(requestPayload, null);
        }

        private async Task<AccessToken> GetAccessTokenCoreAsync(string requestBody, string provider)
        {
            byte[] requestBodyArray = UTF8.GetBytes(requestBody);
            string accessTokentEndpoint = this.GetAccessTokenEndpoint(provider);

            try
            {
                using (HttpClientHandler clientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip, PreAuthenticate = true })
                using (HttpClient httpClient = new HttpClient(clientHandler))
                using (HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, accessTokentEndpoint))
                {
                    string clientId = settings.ClientId;
                    string clientSecret = settings.ClientSecret;

                    string headerValue = Uri.EscapeDataString(clientId) + ":" + clientSecret;
                    string encodedValue = Convert.ToBase64String(DefaultEncoding.GetBytes(headerValue));

                    requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Basic", encodedValue);

                    requestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    requestMessage.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
                    requestMessage.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue("deflate"));
                    requestMessage.Content = new ByteArrayContent(requestBodyArray);
                    requestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");

                    httpClient.DefaultRequestHeaders.ExpectContinue = false;

                    HttpResponseMessage responseMessage = await httpClient.SendAsync(requestMessage);
                    responseMessage.EnsureSuccessStatusCode();
                    string contents = await responseMessage.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<AccessToken>(contents);
                }
            }
            catch (WebException e)
            {
                throw new RestWebException(accessTokentEndpoint, e);
            }
            catch (Exception e)
            {
                throw new ServiceCallException(accessTokentEndpoint, e);
            }
        }

        /// <summary>
        /// Executes the passed action inside a try/catch block.
        /// If service call fails with status Unauthorized, the access token will be refreshed.
        /// If there is no refresh token - an app-only access token will be fetched instead.
        /// The access token will be used to populate the authorization header in the service call.
        /// </summary>
        /// <typeparam name="T">Type of the return value.</typeparam>
        /// <param name="action">Delegate to be executed.</param>
        /// <param name="options">The request definition.</param>
        /// <param name="responseHeaders">Headers of the response.</param>
        /// <param name="skipAuthentication">If true, the user access token will not be included in the service call.</param>
        /// <param name="executeAnonymously">If true, the request will be signed with as app only user.</param>
        /// <exception cref="RestWebException">Occurs when service call fails.</exception>
        /// <exception cref="ServiceCallException">Occurs when get access token fails.</exception>
        private T SafelyExecuteRequest<T>(Func<HttpWebRequest, HttpWebResponse, string, T> action, RequestOptions options, out WebHeaderCollection responseHeaders, bool skipAuthentication = false, bool executeAnonymously = false)
        {
            if (skipAuthentication)
            {
                return this.ExecuteCore(action, options, null, out responseHeaders);
            }
            else
            {
                AccessToken token = executeAnonymously || this.userAccessToken == null ? this.GetAppAccessToken() : this.userAccessToken;

                try
                {
                    return this.ExecuteCore(action, options, token.Token, out responseHeaders);
                }
                catch (WebException exc)
                {
                    HttpWebResponse response = exc.Response as HttpWebResponse;
                    if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.RefreshAccessToken(token);

                        return this.ExecuteCore(action, options, token.Token, out responseHeaders);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Executes the passed action inside a try/catch block and includes the access token in the authorization header.
        /// </summary>
        /// <typeparam name="T">Type of the return value.</typeparam>
        /// <param name="action">Delegate to be executed.</param>
        /// <param name="options">The request definition.</param>
        /// <param name="responseHeaders">Headers of the response.</param>
        /// <param name="token">Authorization token.</param>
        /// <exception cref="RestWebException">Occurs when service call fails.</exception>
        /// <exception cref="ServiceCallException">Occurs on any unexpected error during execution.</exception>
        private T ExecuteCore<T>(Func<HttpWebRequest, HttpWebResponse, string, T> action, RequestOptions options, string token, out WebHeaderCollection responseHeaders)
        {
            try
            {
                HttpWebRequest request = this.PrepareRequest(options, token);

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseHeaders = response.Headers;
                    string responseBody = reader.ReadToEnd();

                    return action.Invoke(request, response, responseBody);
                }
            }
            catch (WebException webException)
            {
                throw new RestWebException(options.Url, webException);
            }
            catch (Exception exc)
            {
                throw new ServiceCallException(options.Url, exc);
            }
        }

        private HttpWebRequest PrepareRequest(RequestOptions options, string token)
        {
            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(options.Url);
            try
            {
                webRequest.ServicePoint.Expect100Continue = false;
            }
            catch when (options.IsIgnoringServicePointError)
            {
            }

            webRequest.Accept = options.Accept;
            webRequest.UserAgent = options.UserAgent;
            webRequest.PreAuthenticate = true;

            webRequest.AllowAutoRedirect = false;

            if (!string.IsNullOrEmpty(token))
            {
                webRequest.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
            }

            if (options.ShouldArchiveRequestBody)
            {
                webRequest.Headers[HttpRequestHeader.ContentEncoding] = "gzip";

                if (!options.RequestBodyArchived)
                {
                    byte[] archiveRequestBody = this.archivator.Compress(options.RequestBodyArray);

                    options.RequestBodyArray = archiveRequestBody;
                    options.RequestBodyArchived = true;
                }
            }

            webRequest.Headers[HttpRequestHeader.AcceptEncoding] = "gzip,deflate";
            webRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            webRequest.Method = options.Method;

            string[] requestStreamMethods = new[] { "get", "head" };
            if (!requestStreamMethods.Contains(options.Method, StringComparer.InvariantCultureIgnoreCase))
            {
                webRequest.ContentType = options.ContentType;
            }

            if (options.RequestBodyArray.Length > 0)
            {
                using (Stream stream = webRequest.GetRequestStream())
                {
                    stream.Write(options.RequestBodyArray, 0, options.RequestBodyArray.Length);
                }
            }

            return webRequest;
        }

        private void RefreshAccessToken(AccessToken tokenResponse)
        {
            if (string.IsNullOrEmpty(tokenResponse.RefreshToken))
            {
                AccessToken token = this.GetAppAccessToken();

                tokenResponse.Token = token.Token;
            }
            else
            {
                AccessToken token = this.GetAccessToken(tokenResponse.RefreshToken);

                tokenResponse.Token = token.Token;
            }
        }

        private AccessToken GetAppAccessToken()
        {
            if (this.appAccessToken == null)
            {
                string requestPayload = "grant_type=client_credentials";
                this.appAccessToken = this.GetAccessTokenCore(requestPayload, null);
            }

            return this.appAccessToken;
        }

        private AccessToken GetAccessToken(string refreshToken)
        {
            string requestPayload = String.Format("grant_type=refresh_token&refresh_token={0}", Uri.EscapeDataString(refreshToken));

            return this.GetAccessTokenCore(requestPayload, null);
        }

        private AccessToken GetAccessTokenCore(string requestPayload, string provider)
        {
            string accessTokentEndpoint = this.GetAccessTokenEndpoint(provider);

            HttpWebRequest webRequest = this.GetAccessTokenRequest(accessTokentEndpoint);

            try
            {
                using (Stream requestStream = webRequest.GetRequestStream())
                using (StreamWriter writer = new StreamWriter(requestStream))
                {
                    writer.Write(requestPayload);
                }

                using (HttpWebResponse responseMessage = (HttpWebResponse)webRequest.GetResponse())
                using (Stream responseStream = responseMessage.GetResponseStream())
                using (StreamReader reader = new StreamReader(responseStream))
                {
                    string responseBody = reader.ReadToEnd();

                    return JsonConvert.DeserializeObject<AccessToken>(responseBody);
                }
            }
            catch (WebException webException)
            {
                throw new RestWebException(accessTokentEndpoint, webException);
            }
            catch (Exception exc)
            {
                throw new ServiceCallException(accessTokentEndpoint, exc);
            }
        }

        private HttpWebRequest GetAccessTokenRequest(string tokenEndpoint)
        {
            string clientId = settings.ClientId;
            string clientSecret = settings.ClientSecret;

            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(tokenEndpoint);

            string headerValue = Uri.EscapeDataString(clientId) + ":" + clientSecret;
            headerValue = Convert.ToBase64String(DefaultEncoding.GetBytes(headerValue));
            webRequest.Headers[HttpRequestHeader.Authorization] = "Basic " + headerValue;

            webRequest.ServicePoint.Expect100Continue = false;
            webRequest.Accept = "application/json";
            webRequest.ContentType = "application/x-www-form-urlencoded";

            webRequest.Headers[HttpRequestHeader.AcceptEncoding] = "gzip,deflate";
            webRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            webRequest.Method = "POST";
            webRequest.PreAuthenticate = true;

            return webRequest;
        }

        private string GetAccessTokenEndpoint(string provider)
        {
            if (!string.IsNullOrEmpty(provider))
            {
                return this.settings.FederationIssuerTokenEndpoint;
            }
            else
            {
                return this.settings.TelerikIssuerTokenEndpoint;
            }
        }
    }
}
