/*
 * Plain holder of an authorization code, its redirect URI and a provider name.
 */
namespace Telerik.CommonInstaller.WebInstaller
{
    public class AuthorizationState
    {
        public string AuthorizationCode { get; set; }

        public string RedirectUri { get; set; }

        public string Provider { get; set; }
    }
}
