/*
 * Contract for storing, reading and clearing the current REST client access token.
 */
using Telerik.REST.Client.Models;

namespace Telerik.CommonInstaller.Application.CredentialsRepository
{
    public interface IAccessTokenRepository
    {
        void SetAccessToken(AccessToken accessToken);

        AccessToken GetAccessToken();

        void ClearAccessToken();
    }
}
