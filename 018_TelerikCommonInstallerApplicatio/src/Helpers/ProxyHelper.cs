/*
 * Builds a WebProxy for a host and port, optionally with credentials. It can install that proxy,
 * or the system proxy, as the process-wide WebRequest.DefaultWebProxy.
 */
using System.Net;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class ProxyHelper
    {
        public static WebProxy CreateWebProxy(string proxy, int port, bool proxyAuthenticationRequired, string username, string password)
        {
            var webProxy = new WebProxy(proxy, port);

            if (proxyAuthenticationRequired)
            {
                // Handle the case where no domain is specified in username.
                if (username.IndexOf('\\') == -1)
                {
                    // Without a backslash, the whole username is passed with no domain. The
                    // username must not be null when authentication is required.
                    webProxy.Credentials = new NetworkCredential(username, password);
                }
                else
                {
                    // Parse out username and domain.
                    var domain = username.Substring(0, username.IndexOf('\\'));
                    var user = username.Substring(username.IndexOf('\\') + 1);
                    webProxy.Credentials = new NetworkCredential(user, password, domain);
                }
            }

            return webProxy;
        }

        public static void SetDefaultWebProxy(string proxy, int port, bool proxyAuthenticationRequired, string username, string password)
        {
            // Replaces the default proxy for later WebRequest calls in the process that use the
            // default.
            WebRequest.DefaultWebProxy = CreateWebProxy(proxy, port, proxyAuthenticationRequired, username, password);
        }

        public static void SetSystemWebProxy()
        {
            WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
        }
    }
}
