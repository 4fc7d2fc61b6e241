/*
 * Asks the Windows WinINet function InternetGetConnectedState whether the machine reports a
 * connection. The connection-description flags it fills in are discarded, and only the boolean
 * result is returned.
 */
using System.Runtime.InteropServices;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class InternetConnectionChecker
    {
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int description, int reservedValue);
        
        public static bool CheckIsConnectedToInternet()
        {
            int description;
            return InternetGetConnectedState(out description, 0);
        }
    }
}
