/*
 * Plain holder for web proxy settings: either system settings or an explicit host with an optional
 * port, plus optional credentials.
 */
namespace Telerik.CommonInstaller.Application.UserSettings
{
    public class ProxySettings
    {
        public bool UseInternetExplorerSettings { get; set; }

        public string Proxy { get; set; }

        public int? Port { get; set; }

        public bool ProxyRequiresAuthentication { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
