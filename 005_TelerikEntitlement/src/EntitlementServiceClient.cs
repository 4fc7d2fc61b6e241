/*
 * Fetches subscription remainder records from a remote metrics endpoint through an injected REST
 * client and deserializes the response into an array. The endpoint starts as the production
 * address, and SetEnvironment may replace it, with an environment variable taking precedence over
 * its argument. SetEnvironment returns the same instance, so it can be chained before
 * GetSubscriptionRemainders, which reads the stored address on each call.
 */
using System;
using System.Net;
using Telerik.Common.Serialization;
using Telerik.REST.Client;
using Telerik.Entitlement.DataModels;

namespace Telerik.Entitlement
{
    public class EntitlementServiceClient : IEntitlementServiceClient
    {
        private const string TELERIK_ENTITLEMENT_APIENDPOINTADDRESS_ENVVAR = "TELERIK_ENTITLEMENT_APIENDPOINTADDRESS";
        private const string TELERIK_ENTITLEMENT_APIENDPOINTADDRESS_PRODUCTION = "https://dle.service.example/metrics/v1";
        private const string TELERIK_ENTITLEMENT_APIENDPOINTADDRESS_TEST = "https://uatdle.service.example/metrics/v1";
        
        private readonly IRestClient restClient;
        private readonly ISerializationService serializationService;
        /// <summary>
        /// This address is used unchanged when SetEnvironment is never called.
        /// </summary>
        private string apiEndpointAddress = TELERIK_ENTITLEMENT_APIENDPOINTADDRESS_PRODUCTION;

        /// <summary>
        /// Falls back to the shared SerializationService instance when no serializer is injected.
        /// </summary>
        public EntitlementServiceClient(IRestClient restClient) : this(restClient, SerializationService.Instance)
        {
        }

        public EntitlementServiceClient(IRestClient restClient, ISerializationService serializationService)
        {
            this.restClient = restClient;
            this.serializationService = serializationService;
        }

        /// <summary>
        /// The environment variable wins. Its case-insensitive values PRODUCTION and TEST pick the
        /// built-in addresses, and any other non-empty value is used verbatim as the address.
        /// Without the variable, a non-empty argument is used, and a null or empty argument resets
        /// to production. For example, SetEnvironment(null) after an earlier TEST setting goes back
        /// to production once the variable is cleared.
        /// </summary>
        public IEntitlementServiceClient SetEnvironment(string apiEndpointAddress = null)
        {
            string apiEndpointAddressEnvVar = Environment.GetEnvironmentVariable(TELERIK_ENTITLEMENT_APIENDPOINTADDRESS_ENVVAR);

            if (!string.IsNullOrEmpty(apiEndpointAddressEnvVar))
            {
                if (apiEndpointAddressEnvVar.ToUpperInvariant() == "PRODUCTION")
                {
                    this.apiEndpointAddress = TELERIK_ENTITLEMENT_APIENDPOINTADDRESS_PRODUCTION;
                }
                else if (apiEndpointAddressEnvVar.ToUpperInvariant() == "TEST")
                {
                    this.apiEndpointAddress = TELERIK_ENTITLEMENT_APIENDPOINTADDRESS_TEST;
                }
                else
                {
                    this.apiEndpointAddress = apiEndpointAddressEnvVar;
                }
            }
            else if (!string.IsNullOrEmpty(apiEndpointAddress))
            {
                this.apiEndpointAddress = apiEndpointAddress;
            }
            else
            {
                this.apiEndpointAddress = TELERIK_ENTITLEMENT_APIENDPOINTADDRESS_PRODUCTION;
            }
            
            return this;
        }

        private const string SUBSCRIPTION_REMAINDERS_OFFSETS_URL_FORMAT_STRING = "{0}?daysAgo={1}&daysAfter={2}";

        public SubscriptionRemainder[] GetSubscriptionRemainders (int daysAgo, int daysAfter)
        {
            WebHeaderCollection responseHeaders;
            // Example: with daysAgo 7 and daysAfter 30, the query string ?daysAgo=7&daysAfter=30
            // is appended to the current address.
            string subscriptionRemaindersUrl = string.Format(SUBSCRIPTION_REMAINDERS_OFFSETS_URL_FORMAT_STRING, this.apiEndpointAddress, daysAgo, daysAfter);
            string response = this.restClient.ExecuteRequest(subscriptionRemaindersUrl, "GET", out responseHeaders);
            SubscriptionRemainder[] result = this.serializationService.Deserialize<SubscriptionRemainder[]>(response);

            return result;
        }
    }
}
