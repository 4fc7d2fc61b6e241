/*
 * Holds proxy settings as process-wide static state: server, port, optional credentials, a flag
 * for using the IE proxy and a flag saying whether settings were made. Every caller reads and
 * writes the same values.
 */
using System.Security;

namespace Telerik.CommonInstaller.InstallerUIBase.Dialogs.Helpers
{
    public static class ProxySettingsHelper
    {
        static ProxySettingsHelper()
        {
            // Both flags start false.
            ProxyAuthenticationRequired = false;
            UseIEProxy = false;
        }

        public static string Proxy
        {
            get;
            set;
        }

        /// <summary>
        /// Port is kept as text, and nothing here checks that it is numeric.
        /// </summary>
        public static string Port
        {
            get;
            set;
        }

        public static bool ProxyAuthenticationRequired
        {
            get;
            set;
        }

        public static string Username
        {
            get;
            set;
        }

        public static string Password
        {
            get;
            set;
        }

        public static bool UseIEProxy
        {
            get;
            set;
        }

        public static bool ProxySet { get; set; }
    }
}
