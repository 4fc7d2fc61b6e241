/*
 * Returns the host string to use for a loopback address, chosen by the running operating system.
 */
using System.Net;
using System.Runtime.InteropServices;

namespace Telerik.Sso.Helpers
{
    public static class LoopbackAddress
    {
        public static string GetLoopbackAddress()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return IPAddress.Loopback.ToString();
            }
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                // macOS alone gets the hostname; Windows and all other platforms get the IPv4
                // literal 127.0.0.1.
                return "localhost";
            }
            return IPAddress.Loopback.ToString();
        }
    }
}
