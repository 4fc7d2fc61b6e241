/*
 * Declares SetEnvironment, which chooses the login and token addresses and returns the client so
 * calls can be chained.
 */
namespace Telerik.Sso
{
    public interface ISsoClientConfig
    {
        ISsoClient SetEnvironment(string identityLoginAddress = null, string identityTokenAddress = null, string fedTokenAddress = null);
    }
}
