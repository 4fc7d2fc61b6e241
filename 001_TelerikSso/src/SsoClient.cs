/*
 * Runs a browser-based authorization-code sign-in. It builds a login URL carrying the client ID,
 * redirect URI, a state value and a product name, opens that URL through the browser launcher, and
 * waits on a loopback HttpListener for the redirect that holds the code. It then POSTs the code to
 * a token endpoint and deserializes the reply into an AccessToken. The synchronous path tries
 * random high ports and keeps its listener in the httpListener field, which GetQueryParams reads
 * and Dispose releases; the asynchronous path asks the OS for a free port and uses a listener that
 * lives for one request. SetEnvironment resolves the three addresses, and a fed value in the
 * redirect selects the federated token endpoint.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Telerik.Sso.Browser;
using Telerik.Sso.Helpers;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Web;
using Telerik.Common.Serialization;
using Telerik.REST.Client.Models;

namespace Telerik.Sso
{
    public class SsoClient : ISsoClient, IDisposable
    {
        /// <summary>
        /// These built-in addresses are chosen when an environment keyword or no value is given.
        /// The production ones are also the constructor defaults.
        /// </summary>
        private const string TELERIK_IDENTITY_WEBLOGIN_ADDRESS_SIT = "https://sit.signin.example/login";
        private const string TELERIK_IDENTITY_WEBLOGIN_ADDRESS_UAT = "https://uat.signin.example/login";
        private const string TELERIK_IDENTITY_WEBLOGIN_ADDRESS_PRODUCTION = "https://signin.example/login";

        private const string TELERIK_IDENTITY_TOKEN_ADDRESS_SIT = "https://sit.signin.example/v2/oauth/vendor/token";
        private const string TELERIK_IDENTITY_TOKEN_ADDRESS_UAT = "https://uat.signin.example/v2/oauth/vendor/token";
        private const string TELERIK_IDENTITY_TOKEN_ADDRESS_PRODUCTION = "https://signin.example/v2/oauth/vendor/token";

        private const string FED_IDENTITY_TOKEN_ADDRESS_SIT = "https://sit.signin.example/v2/fed/vendor/token";
        private const string FED_IDENTITY_TOKEN_ADDRESS_UAT = "https://uat.signin.example/v2/fed/vendor/token";
        private const string FED_IDENTITY_TOKEN_ADDRESS_PRODUCTION = "https://signin.example/v2/fed/vendor/token";

        /// <summary>
        /// These keys are read from the redirect query. The code is exchanged for the token, a fed
        /// value that is present selects the federated endpoint, and any error value stops the flow
        /// with a WebException. "code" is also sent as the response_type value.
        /// </summary>
        private const string CODE_QUERY_STRING_KEY = "code";
        private const string FED_QUERY_STRING_KEY = "fed";
        private const string ERROR_QUERY_STRING_KEY = "error";
        /// <summary>
        /// CheckIsNullOrEmpty treats this literal, in any letter case, the same as a missing value.
        /// </summary>
        private const string NULL_VALUE_STRING = "null";

        private const string REDIRECT_URL_BASE_FORMAT = "http://{0}:{1}/";
        /// <summary>
        /// Joins the port, app protocol and app name with double dashes to form the state for the
        /// app-protocol flows.
        /// </summary>
        private const string STATE_FORMAT = "{0}--{1}--{2}";

        /// <summary>
        /// Binding to port 0 lets the OS choose a port in GetAvailablePort. The public
        /// GetAuthorizationRequestUrl also writes 0 into the state, because no listener exists
        /// there.
        /// </summary>
        private const int DEFAULT_PORT_NUMBER = 0;
        /// <summary>
        /// Random.Next excludes its upper bound, so the random ports range from 49152 to 65534.
        /// </summary>
        private const int MIN_PORT_NUMBER = 49152;
        private const int MAX_PORT_NUMBER = 65535;
        /// <summary>
        /// Counts passes of the StartHttpListener loop. Passes that draw an already failed port
        /// count too, so there are at most 200 passes in all.
        /// </summary>
        private const int MAX_RETRY_COUNT = 200;
        /// <summary>
        /// The default time to wait for the redirect; it is also how long the synchronous listener
        /// lives before it is aborted.
        /// </summary>
        private static readonly TimeSpan defaultTimeout = TimeSpan.FromSeconds(180);

        private const string PortAllocationError = "Not able to find free port.";

        private readonly string clientAppID;
        /// <summary>
        /// Sent as redirect_uri in both the authorization request and the token request. The
        /// listener prefix is built separately from the loopback host and the port.
        /// </summary>
        private readonly string redirectUri;
        private readonly IBrowserLauncher browserLauncher;
        private readonly ISerializationService serializationService;
        private readonly TimeSpan httpListenerTimeout;

        /// <summary>
        /// Not readonly so that SetEnvironment can replace them; the constructor starts all three
        /// at production.
        /// </summary>
        private string loginAddress;
        private string telerikTokenAddress;
        private string fedTokenAddress;

        /// <summary>
        /// Set only by the synchronous flow. GetQueryParams blocks on it and Dispose releases it;
        /// the asynchronous flow uses its own local listener instead.
        /// </summary>
        private HttpListener httpListener;

        /// <summary>
        /// Each address is resolved on its own, so one can come from an environment variable and
        /// another from an argument. The environment variables are read again on every call.
        /// </summary>
        public ISsoClient SetEnvironment(string loginAddress = null, string telerikTokenAddress = null, string fedTokenAddress = null)
        {
            this.SetLoginAddress(loginAddress);
            this.SetTelerikTokenAddress(telerikTokenAddress);
            this.SetFedTokenAddress(fedTokenAddress);

            return this;
        }

        /// <summary>
        /// Example: with the variable unset and the argument "uat", the UAT login address is
        /// chosen. With the variable set to "Production" and the argument "sit", production wins.
        /// Any other non-empty text, such as a full address, is stored as given; with both empty,
        /// production is used.
        /// </summary>
        private void SetLoginAddress(string identityLoginAddress)
        {
            string loginAddressEnvvar = string.Empty;
            // GetEnvironmentVariable can throw SecurityException when the caller lacks permission;
            // the catch then falls back to the argument.
            try
            {
                string teleriLoginAddressEnvvar = Environment.GetEnvironmentVariable(EnvironmentConstants.TELERIK_IDENTITY_WEBLOGIN_ADDRESS_ENVVAR);
                loginAddressEnvvar = !string.IsNullOrEmpty(teleriLoginAddressEnvvar) ? teleriLoginAddressEnvvar : identityLoginAddress;
            }
            catch
            {
                loginAddressEnvvar = identityLoginAddress;
            }

            if (!string.IsNullOrEmpty(loginAddressEnvvar))
            {
                if (loginAddressEnvvar.ToUpperInvariant() == EnvironmentConstants.SIT_ENVIRONMENT)
                {
                    this.loginAddress = TELERIK_IDENTITY_WEBLOGIN_ADDRESS_SIT;
                    return;
                }

                if (loginAddressEnvvar.ToUpperInvariant() == EnvironmentConstants.UAT_ENVIRONMENT)
                {
                    this.loginAddress = TELERIK_IDENTITY_WEBLOGIN_ADDRESS_UAT;
                    return;
                }

                if (loginAddressEnvvar.ToUpperInvariant() == EnvironmentConstants.PRODUCTION_ENVIRONMENT)
                {
                    this.loginAddress = TELERIK_IDENTITY_WEBLOGIN_ADDRESS_PRODUCTION;
                    return;
                }

                this.loginAddress = loginAddressEnvvar;
                return;
            }

            this.loginAddress = TELERIK_IDENTITY_WEBLOGIN_ADDRESS_PRODUCTION;
        }

        /// <summary>
        /// Applies the same resolution rules to the token endpoint that is used when the redirect
        /// has no usable fed value.
        /// </summary>
        private void SetTelerikTokenAddress(string telerikTokenAddress)
        {
            string telerikTokenAddressEnvvar = string.Empty;
            try
            {
                string tokenAddressEnvvar = Environment.GetEnvironmentVariable(EnvironmentConstants.TELERIK_IDENTITY_TOKEN_ADDRESS_ENVVAR);
                telerikTokenAddressEnvvar = !string.IsNullOrEmpty(tokenAddressEnvvar) ? tokenAddressEnvvar : telerikTokenAddress;
            }
            catch
            {
                telerikTokenAddressEnvvar = telerikTokenAddress;
            }

            if (!string.IsNullOrEmpty(telerikTokenAddressEnvvar))
            {
                if (telerikTokenAddressEnvvar.ToUpperInvariant() == EnvironmentConstants.SIT_ENVIRONMENT)
                {
                    this.telerikTokenAddress = TELERIK_IDENTITY_TOKEN_ADDRESS_SIT;
                    return;
                }

                if (telerikTokenAddressEnvvar.ToUpperInvariant() == EnvironmentConstants.UAT_ENVIRONMENT)
                {
                    this.telerikTokenAddress = TELERIK_IDENTITY_TOKEN_ADDRESS_UAT;
                    return;
                }

                if (telerikTokenAddressEnvvar.ToUpperInvariant() == EnvironmentConstants.PRODUCTION_ENVIRONMENT)
                {
                    this.telerikTokenAddress = TELERIK_IDENTITY_TOKEN_ADDRESS_PRODUCTION;
                    return;
                }

                this.telerikTokenAddress = telerikTokenAddressEnvvar;
                return;
            }

            this.telerikTokenAddress = TELERIK_IDENTITY_TOKEN_ADDRESS_PRODUCTION;
        }

        /// <summary>
        /// Applies the same resolution rules to the federated token endpoint, which is used when
        /// the redirect carries a fed value.
        /// </summary>
        private void SetFedTokenAddress(string fedTokenAddress)
        {
            string fedTokenAddressEnvvar = string.Empty;
            try
            {
                string fedTokenEnvvar = Environment.GetEnvironmentVariable(EnvironmentConstants.FED_IDENTITY_TOKEN_ADDRESS_ENVVAR);
                fedTokenAddressEnvvar = !string.IsNullOrEmpty(fedTokenEnvvar) ? fedTokenEnvvar : fedTokenAddress;
            }
            catch
            {
                fedTokenAddressEnvvar = fedTokenAddress;
            }

            if (!string.IsNullOrEmpty(fedTokenAddressEnvvar))
            {
                if (fedTokenAddressEnvvar.ToUpperInvariant() == EnvironmentConstants.SIT_ENVIRONMENT)
                {
                    this.fedTokenAddress = FED_IDENTITY_TOKEN_ADDRESS_SIT;
                    return;
                }

                if (fedTokenAddressEnvvar.ToUpperInvariant() == EnvironmentConstants.UAT_ENVIRONMENT)
                {
                    this.fedTokenAddress = FED_IDENTITY_TOKEN_ADDRESS_UAT;
                    return;
                }

                if (fedTokenAddressEnvvar.ToUpperInvariant() == EnvironmentConstants.PRODUCTION_ENVIRONMENT)
                {
                    this.fedTokenAddress = FED_IDENTITY_TOKEN_ADDRESS_PRODUCTION;
                    return;
                }

                this.fedTokenAddress = fedTokenAddressEnvvar;
                return;
            }

            this.fedTokenAddress = FED_IDENTITY_TOKEN_ADDRESS_PRODUCTION;
        }

        /// <summary>
        /// The chain of constructors supplies the defaults: DefaultBrowserLauncher,
        /// SerializationService and a 180-second timeout.
        /// </summary>
        public SsoClient(string clientAppID, string redirectUrl)
            : this(clientAppID, redirectUrl, new DefaultBrowserLauncher())
        {
        }

        public SsoClient(string clientAppID, string redirectUrl, IBrowserLauncher browserLauncher)
            : this(clientAppID, redirectUrl, browserLauncher, new SerializationService())
        {
        }

        public SsoClient(string clientAppID, string redirectUri, IBrowserLauncher browserLauncher, ISerializationService serializationService)
            : this(clientAppID, redirectUri, browserLauncher, serializationService, httpListenerTimeout: defaultTimeout)
        {
        }

        /// <summary>
        /// Stores the collaborators and starts with the production addresses. Environment variables
        /// are not read here; only a later SetEnvironment call applies them.
        /// </summary>
        public SsoClient(string clientAppID, string redirectUri, IBrowserLauncher browserLauncher, ISerializationService serializationService, TimeSpan httpListenerTimeout)
        {
            this.clientAppID = clientAppID;
            this.redirectUri = redirectUri;
            this.browserLauncher = browserLauncher;
            this.serializationService = serializationService;
            this.httpListenerTimeout = httpListenerTimeout;
            this.loginAddress = TELERIK_IDENTITY_WEBLOGIN_ADDRESS_PRODUCTION;
            this.telerikTokenAddress = TELERIK_IDENTITY_TOKEN_ADDRESS_PRODUCTION;
            this.fedTokenAddress = FED_IDENTITY_TOKEN_ADDRESS_PRODUCTION;
        }

        /// <summary>
        /// Performs the whole authentication process. Call this method if you need the SSO client to create a loopback address.
        /// </summary>
        /// <param name="productCode">The product code for which the token will be retrieved. If no product code is specified, Platform access token will be requested.</param>
        /// <returns>Access token received from the Telerik identity service.</returns>
        public AccessToken GetAccessToken(string productCode = null)
        {
            // The listener must be running and stored in httpListener before the browser opens,
            // because GetQueryParams blocks on that field. The state sent here is only the port
            // number.
            int port = this.StartHttpListener();
            this.MakeAuthorizationRequestInBrowser(port, productCode);
            // Blocks until the browser's redirect reaches the listener, or until the timed abort
            // makes GetContext throw.
            var queryParams = this.GetQueryParams();
            return this.GetAccessToken(queryParams);

        }

        /// <summary>
        /// Performs the whole authentication process. Call this method if you already have redirect uri url and state data.
        /// </summary>
        /// <param name="appProtocol">The redirect uri of your application. ex. http://localhost:3000/</param>
        /// <param name="appName">The name of your application. ex. web.react.demo</param>
        /// <param name="productCode">The product code for which the token will be retrieved.</param>
        /// <returns>Access token received from the Telerik identity service.</returns>
        public AccessToken GetAccessToken(string appProtocol, string appName, string productCode = null)
        {
            // Follows the same sequence as the product-only overload, but the state carries the
            // port, the app protocol and the app name.
            int port = this.StartHttpListener();
            this.MakeAuthorizationRequestInBrowser(port, appProtocol, appName, productCode);
            NameValueCollection queryParams = this.GetQueryParams();
            return this.GetAccessToken(queryParams);
        }

        /// <summary>
        /// Starts no listener and opens no browser; it only parses a redirect URL the caller
        /// already has. For "...?code=abc&amp;fed=null", the code is "abc" and fed counts as
        /// absent, so the standard token endpoint is used.
        /// </summary>
        public AccessToken GetAccessTokenFromUrl(string authorizationRedirectUrl)
        {
            var queryParams = this.GetQueryParams(authorizationRedirectUrl);
            return this.GetAccessToken(queryParams);
        }

        public async Task<AccessToken> GetAccessTokenAsync(string productCode)
        {
            // The OS picks a free port here instead of using the random retries. The browser is
            // launched, and then one request is awaited on a fresh listener.
            int port = this.GetAvailablePort();
            this.MakeAuthorizationRequestInBrowser(port, productCode);
            // Throws TimeoutException if no request arrives within httpListenerTimeout.
            NameValueCollection queryParams = await this.StartHttpListenerAsync(port);
            return await this.GetAccessTokenAsync(queryParams);
        }

        public async Task<AccessToken> GetAccessTokenAsync(string appProtocol, string appName, string productCode)
        {
            int port = this.GetAvailablePort();
            this.MakeAuthorizationRequestInBrowser(port, appProtocol, appName, productCode);
            NameValueCollection queryParams = await this.StartHttpListenerAsync(port);
            // Reads the code and fed directly, with the same error check the collection-based
            // helper applies.
            var code = this.GetQueryStringParam(SsoClient.CODE_QUERY_STRING_KEY, queryParams);
            var fed = this.GetQueryStringParam(SsoClient.FED_QUERY_STRING_KEY, queryParams);
            return await this.GetAccessTokenAsync(code, fed);
        }

        /// <summary>
        /// Gets the URL which invokes the authentication process
        /// </summary>
        /// <param name="appProtocol">The redirect uri of your application. ex. http://localhost:3000/</param>
        /// <param name="appName">The name of your application. ex. web.react.demo</param>
        /// <param name="productCode">The product code for which the token will be retrieved. If no product code is specified, Platform access token will be requested.</param>
        /// <returns></returns>
        public string GetAuthorizationRequestUrl(string appProtocol, string appName, string productCode)
        {
            var state = this.GetState(DEFAULT_PORT_NUMBER, appProtocol, appName);
            return this.GetAuthorizationRequestUrl(state, productCode);
        }

        /// <summary>
        /// Tries random ports until an HttpListener starts. A port that failed to start is
        /// remembered, so a later draw of that port is skipped without calling Start again. Each
        /// pass creates a new listener and, on failure, drops it through Dispose, which acts on the
        /// field. The loop ends with InvalidOperationException on a repeated draw, or by rethrowing
        /// the last start exception.
        /// </summary>
        private int StartHttpListener()
        {
            List<int> usedPorts = new List<int>();
            Random randomNumberGenerator = new Random();
            int retryCount = MAX_RETRY_COUNT;
            int port;

            while (true)
            {
                this.httpListener = new HttpListener();
                // Decrementing before the checks means the failing 200th pass throws instead of
                // looping again.
                retryCount--;
                port = randomNumberGenerator.Next(MIN_PORT_NUMBER, MAX_PORT_NUMBER);

                if (usedPorts.Contains(port))
                {
                    this.Dispose();
                    if (retryCount == 0)
                    {
                        throw new InvalidOperationException(SsoClient.PortAllocationError);
                    }
                    continue;
                }
                try
                {
                    this.StartHttpListener(this.httpListener, port);
                }
                catch
                {
                    usedPorts.Add(port);
                    this.Dispose();
                    if (retryCount == 0)
                    {
                        throw;
                    }
                    continue;
                }
                break;
            }

            // Capturing a local lets the delayed abort hit this exact listener even if the field
            // is replaced later. The abort fires after the timeout whether or not a request was
            // handled, and a GetContext still blocked on it then throws.
            HttpListener startedListener = this.httpListener;
            Task.Run(async () =>
            {
                await Task.Delay(this.httpListenerTimeout);
                startedListener.Abort();
            });
            return port;
        }

        private async Task<NameValueCollection> StartHttpListenerAsync(int port)
        {
            // The using block disposes the listener after one request or a timeout, so each
            // asynchronous call binds its port afresh.
            using (HttpListener httpListener = new HttpListener())
            {
                this.StartHttpListener(httpListener, port);
                Task<HttpListenerContext> contextTask = httpListener.GetContextAsync();
                // WhenAny completes with whichever task finishes first, and a Delay winner means
                // no request arrived in time.
                if (await Task.WhenAny(contextTask, Task.Delay(this.httpListenerTimeout)) != contextTask)
                {
                    throw new TimeoutException("Authorization response was not received in time.");
                }
                HttpListenerContext context = await contextTask;
                // Only the query string of the first request is used.
                return context.Request.QueryString;
            }
        }

        private void StartHttpListener(HttpListener httpListener, int port)
        {
            string loopbackAddress = LoopbackAddress.GetLoopbackAddress();
            string redirectUrlFormat = String.Format(SsoClient.REDIRECT_URL_BASE_FORMAT, loopbackAddress, port);
            httpListener.Prefixes.Add(redirectUrlFormat);
            httpListener.Start();
        }

        private void MakeAuthorizationRequestInBrowser(int port, string productCode)
        {
            // The product-only flow uses the bare port as the state, for example "50123".
            string state = port.ToString();
            string url = this.GetAuthorizationRequestUrl(state, productCode);
            this.browserLauncher.Launch(url);
        }

        private void MakeAuthorizationRequestInBrowser(int port, string appProtocol, string appName, string productCode)
        {
            string state = this.GetState(port, appProtocol, appName);
            string url = this.GetAuthorizationRequestUrl(state, productCode);
            this.browserLauncher.Launch(url);
        }

        private string GetState(int port, string appProtocol, string appNam)
        {
            string state = string.Format(SsoClient.STATE_FORMAT, port, appProtocol, appNam);
            return state;
        }

        /// <summary>
        /// The error key is checked before every lookup, so an error redirect throws on the first
        /// read, the code, before any token request is made. An error value that is empty or "null"
        /// is ignored.
        /// </summary>
        private string GetQueryStringParam(string param, NameValueCollection paramCollection)
        {
            var error = paramCollection.Get(SsoClient.ERROR_QUERY_STRING_KEY);
            if (!this.CheckIsNullOrEmpty(error))
            {
                throw new WebException(String.Format("Authorization error: {0}.", error));
            }

            return paramCollection.Get(param);
        }

        private NameValueCollection GetQueryParams(string url)
        {
            // The Uri constructor throws UriFormatException for relative or malformed input.
            // ParseQueryString decodes percent-escapes, and a missing key yields null from Get.
            Uri myUri = new Uri(url);
            return HttpUtility.ParseQueryString(myUri.Query);
        }

        private NameValueCollection GetQueryParams()
        {
            // Blocks on the field set by StartHttpListener, which must run first. The parameters
            // are captured before replying, and the reply is a 200 with an empty body that
            // completes the browser's request.
            HttpListenerContext Context = this.httpListener.GetContext();
            NameValueCollection queryParams = Context.Request.QueryString;
            Context.Response.StatusCode = 200;
            Context.Response.Close();
            return queryParams;
        }

        private AccessToken GetAccessToken(NameValueCollection queryParams)
        {
            // The code is read first, so an error redirect throws here.
            var code = this.GetQueryStringParam(SsoClient.CODE_QUERY_STRING_KEY, queryParams);
            var fed = this.GetQueryStringParam(SsoClient.FED_QUERY_STRING_KEY, queryParams);
            return this.GetAccessToken(code, fed);
        }

        /// <summary>
        /// Sends a POST with an empty body and the parameters in the query string. GetResponse
        /// throws WebException for a non-success status, so only successful bodies reach the
        /// deserializer.
        /// </summary>
        private AccessToken GetAccessToken(string authorizationCode, string provider)
        {
            string requestUrl = this.GetTokenRequestUrl(authorizationCode, provider);
            var request = (HttpWebRequest)HttpWebRequest.Create(requestUrl);
            request.Method = "POST";
            request.ContentLength = 0;
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                using (var reader = response.GetResponseStream())
                {
                    using (var responseReader = new StreamReader(reader))
                    {
                        var responseAsText = responseReader.ReadToEnd();
                        return this.serializationService.Deserialize<AccessToken>(responseAsText);
                    }
                }
            }
        }

        private async Task<AccessToken> GetAccessTokenAsync(NameValueCollection queryParams)
        {
            var code = this.GetQueryStringParam(SsoClient.CODE_QUERY_STRING_KEY, queryParams);
            var fed = this.GetQueryStringParam(SsoClient.FED_QUERY_STRING_KEY, queryParams);
            return await this.GetAccessTokenAsync(code, fed);
        }

        /// <summary>
        /// The asynchronous counterpart uses HttpClient with null content. EnsureSuccessStatusCode
        /// throws HttpRequestException for a non-2xx status.
        /// </summary>
        private async Task<AccessToken> GetAccessTokenAsync(string authorizationCode, string provider)
        {
            string requestUrl = this.GetTokenRequestUrl(authorizationCode, provider);
            using (var client = new HttpClient())
            using (var response = await client.PostAsync(requestUrl, null))
            {
                response.EnsureSuccessStatusCode();
                var responseAsText = await response.Content.ReadAsStringAsync();
                return this.serializationService.Deserialize<AccessToken>(responseAsText);
            }
        }


        private string GetAuthorizationRequestUrl(string state, string productCode)
        {
            string escapedRedirectUri = Uri.EscapeDataString(redirectUri);
            string escapedProductCode = Uri.EscapeDataString(GetProductNameParameter(productCode));
            string escapedState = Uri.EscapeDataString(state);
            string parameters = String.Format("client_id={0}&redirect_uri={1}&response_type={2}&state={3}&product={4}", clientAppID, escapedRedirectUri, SsoClient.CODE_QUERY_STRING_KEY, escapedState, escapedProductCode);

            return String.Format("{0}?{1}", this.loginAddress, parameters);

        }

        private string GetTokenRequestUrl(string authorizationCode, string provider)
        {
            // Only the redirect URI is escaped here. It must match the value sent in the
            // authorization request.
            string escapedRedirectUri = Uri.EscapeDataString(redirectUri);

            string parameters = String.Format("grant_type=authorization_code&code={0}&redirect_uri={1}&client_id={2}", authorizationCode, escapedRedirectUri, clientAppID);
            // A provider that is missing, empty or "null" selects the standard token address; any
            // other value selects the federated one.
            string endpointUrl = this.CheckIsNullOrEmpty(provider) ? this.telerikTokenAddress : this.fedTokenAddress;
            return String.Format("{0}?{1}", endpointUrl, parameters);
        }

        /// <summary>
        /// Example: "RCWF" gives "ui-for-winforms-v2", while "rcwf", null or an unknown code gives
        /// the generic "telerik".
        /// </summary>
        private string GetProductNameParameter(string productCode)
        {
            if (!string.IsNullOrEmpty(productCode))
            {
                if (!EnvironmentConstants.PRODUCTCODEPROUCTNAMEMAPPINGS.ContainsKey(productCode))
                {
                    return EnvironmentConstants.GENERICPRODUCTNAMEPARAMETER;
                }
                return EnvironmentConstants.PRODUCTCODEPROUCTNAMEMAPPINGS[productCode];
            }
            return EnvironmentConstants.GENERICPRODUCTNAMEPARAMETER;

        }

        /// <summary>
        /// Binds an IPv4 loopback socket to port 0 so the OS assigns a free port, then reads that
        /// port back. The socket is closed on return, so the listener can bind the same number
        /// afterwards.
        /// </summary>
        private int GetAvailablePort()
        {
            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                var endPoint = new IPEndPoint(IPAddress.Loopback, DEFAULT_PORT_NUMBER);
                socket.Bind(endPoint);
                return ((IPEndPoint)socket.LocalEndPoint).Port;
            }
        }

        /// <summary>
        /// Example: "NULL" and "" return true, while "x" returns false.
        /// </summary>
        private bool CheckIsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value) || string.Compare(value, NULL_VALUE_STRING, true) == 0;

        }

        /// <summary>
        /// Disposes only the listener currently held in the field, and the null-conditional covers
        /// a client that never ran the synchronous flow. The retry loop also calls it to drop
        /// listeners that failed to start; asynchronous listeners are disposed by their own using
        /// block.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)this.httpListener)?.Dispose();
        }
    }
}
