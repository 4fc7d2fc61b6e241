/*
 * Looks up the signed-in user's country by calling a profile endpoint with the user's access token
 * and mapping the numeric countryId in the JSON response to an entry of CountryService.Countries.
 * The endpoint comes either from the constructor or, when that is null or empty, from a
 * configuration resource on first use.
 */
using Newtonsoft.Json.Linq;
using System.Net;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.REST.Client;
using Telerik.REST.Client.Models;

namespace Telerik.CommonInstaller.DataAccess
{
    /// <summary>
    /// The web service client.
    /// </summary>
    public class UserInfoService : IUserInfoService
    {
        private const string ServiceConfigFileResourceId = "Telerik.CommonInstaller.DataAccess.UserInfoService.config";
        private const string ServiceEndpointKey = "profile_service_endpoint";
        private const string CountryIdKey = "countryId";

        private readonly IRestClient restClient;
        private string serviceEndpoint;

        public UserInfoService()
        {
            // Shares RuntimeServiceClient's REST client, so InitializeService must have run, and
            // the token set by GetUserCountry also applies to the other services using that
            // client.
            this.restClient = RuntimeServiceClient.Instance.RestClient;
        }

        public UserInfoService(string endpoint, RestClient restClient)
        {
            this.serviceEndpoint = endpoint;
            this.restClient = restClient;
        }

        private string UserProfileEndpoint
        {
            get
            {
                if (string.IsNullOrEmpty(this.serviceEndpoint))
                {
                    this.serviceEndpoint = GetDefaultUserProfileEndpoint();
                }

                return this.serviceEndpoint;
            }
        }

        public string GetUserCountry(AccessToken userAccessToken)
        {
            // The token is set on the REST client itself rather than per request. It remains in
            // effect for later requests on the same client.
            restClient.SetUserAccessToken(userAccessToken);
            WebHeaderCollection webHeaderCollection;

            var responseString = restClient.ExecuteRequest(UserProfileEndpoint, "GET", out webHeaderCollection);

            var result = JObject.Parse(responseString);

            var countryId = (result.Property(CountryIdKey).Value).ToString();

            int countryIndex = 0;

            // A countryId that is not an integer, such as an empty string, returns an empty
            // string. A numeric value is used directly as an index into CountryService.Countries.
            if (!int.TryParse(countryId, out countryIndex))
            {
                return string.Empty;
            }

            return CountryService.Countries[countryIndex];
        }

        private string GetDefaultUserProfileEndpoint()
        {
            return ConfigurationLoader.Load(ServiceConfigFileResourceId).AppSettings.Settings[ServiceEndpointKey].Value;
        }
    }
}
