/*
 * Contract for looking up a user's country from their access token.
 */
using Telerik.REST.Client.Models;

namespace Telerik.CommonInstaller.DataAccess
{
    public interface IUserInfoService
    {
        string GetUserCountry(AccessToken userAccessToken);
    }
}
