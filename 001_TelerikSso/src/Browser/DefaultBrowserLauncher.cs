/*
 * Default IBrowserLauncher that opens a URL by passing it directly to Process.Start.
 */
using System.Diagnostics.CodeAnalysis;

namespace Telerik.Sso.Browser
{
    public class DefaultBrowserLauncher : IBrowserLauncher
    {
        public void Launch(string url)
        {
            System.Diagnostics.Process.Start(url);
        }
    }
}
