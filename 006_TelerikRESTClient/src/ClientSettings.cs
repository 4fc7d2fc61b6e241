/*
 * Plain settings bag read by RestClient; of its members, only ClientId, ClientSecret and the two
 * token endpoints are read there.
 */
namespace Telerik.REST.Client
{
    public class ClientSettings
    {
        public string DownloadsServicesBaseUrl { get; set; }
        
        public string ManagementApiBaseUrl { get; set; }

        public string TrackingServicesBaseUrl { get; set; }

        public string TelerikIssuerAuthorizeEndpoint { get; set; }
        
        public string TelerikIssuerTokenEndpoint { get; set; }
        
        /// <summary>
        /// Chosen over TelerikIssuerTokenEndpoint when a non-empty provider is passed.
        /// </summary>
        public string FederationIssuerTokenEndpoint { get; set; }

        public string EventsTrackingUrl { get; set; }

        public string UserProfileEndpoint { get; set; }

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }
    }
}
