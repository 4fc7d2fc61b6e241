/*
 * Lets SsoClient open its authorization URL through a replaceable launcher.
 */
namespace Telerik.Sso.Browser
{
    public interface IBrowserLauncher
    {
        void Launch(string url);
    }
}
