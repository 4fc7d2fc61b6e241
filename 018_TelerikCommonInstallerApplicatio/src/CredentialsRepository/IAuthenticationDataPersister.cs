/*
 * Contract to save, read and clear persisted login token data, and to read the stored user email.
 */
using Telerik.REST.Client.Models;

namespace Telerik.CommonInstaller.Application.CredentialsRepository
{
    public interface IAuthenticationDataPersister
    {
        void SaveLoginDataNew(AccessToken accessTokenResponse);

        AccessToken ReadLoginDataNew();

        string ReadUserEmail();

        void ClearLoginDataNew();
    }
}
